using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of a intradictor: the combat card's values.
/// </summary>
public class IntradictorUnitCardCellInfo : CombatUnitCardCellInfo
{
	public IntradictorUnitCardCellInfo(Transform prefab, Intradictor entity) : base(prefab, entity)
	{
	}
}
