using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of an asteroid: its class.
/// </summary>
public class AsteroidUnitCardCellInfo : UnitCardCellInfoBase
{
	public AsteroidUnitCardCellInfo(Transform prefab, Asteroid entity) : base(prefab, entity)
	{
	}

	protected override void SetCardVisuals(UnitCardCellBase cell)
	{
		((AsteroidUnitCardCell)cell).asteroidClass = ((Asteroid)mCellData).Class;
	}
}
