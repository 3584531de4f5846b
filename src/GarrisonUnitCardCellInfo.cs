using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of a garrison: the combat card's values.
/// </summary>
public class GarrisonUnitCardCellInfo : CombatUnitCardCellInfo
{
	public GarrisonUnitCardCellInfo(Transform prefab, Garrison entity) : base(prefab, entity)
	{
	}
}
