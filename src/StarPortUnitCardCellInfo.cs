using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of a starport: its name only.
/// </summary>
public class StarPortUnitCardCellInfo : UnitCardCellInfoBase
{
	public StarPortUnitCardCellInfo(Transform prefab, StarPort entity) : base(prefab, entity)
	{
	}

	protected override void SetCardVisuals(UnitCardCellBase cell)
	{
	}
}
