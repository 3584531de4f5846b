using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of a mine field: the combat card's values.
/// </summary>
public class MinesUnitCardCellInfo : CombatUnitCardCellInfo
{
	public MinesUnitCardCellInfo(Transform prefab, Mines entity) : base(prefab, entity)
	{
	}
}
