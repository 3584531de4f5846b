using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of a planet: the combat card's values and its class.
/// </summary>
public class PlanetUnitCardCellInfo : CombatUnitCardCellInfo
{
	public PlanetUnitCardCellInfo(Transform prefab, Planet entity) : base(prefab, entity)
	{
	}

	protected override void SetCardVisuals(UnitCardCellBase cell)
	{
		base.SetCardVisuals(cell);

		((PlanetUnitCardCell)cell).planetClass = ((Planet)mCellData).Class;
	}
}
