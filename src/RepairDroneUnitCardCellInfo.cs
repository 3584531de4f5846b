using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of a repair drone: the combat card's values.
/// </summary>
public class RepairDroneUnitCardCellInfo : CombatUnitCardCellInfo
{
	public RepairDroneUnitCardCellInfo(Transform prefab, RepairDrone entity) : base(prefab, entity)
	{
	}
}
