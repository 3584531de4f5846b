using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of a fighter: the combat card's values.
/// </summary>
public class FighterUnitCardCellInfo : CombatUnitCardCellInfo
{
	public FighterUnitCardCellInfo(Transform prefab, Fighter entity) : base(prefab, entity)
	{
	}
}
