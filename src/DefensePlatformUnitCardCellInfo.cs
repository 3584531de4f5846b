using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of a defense platform: the combat card's values.
/// </summary>
public class DefensePlatformUnitCardCellInfo : CombatUnitCardCellInfo
{
	public DefensePlatformUnitCardCellInfo(Transform prefab, DefensePlatform entity) : base(prefab, entity)
	{
	}
}
