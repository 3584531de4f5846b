/*
 * Gives defense platforms the combat card behaviour unchanged, without adding any members.
 */
using UnityEngine;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;

public class DefensePlatformUnitCardCell: CombatUnitCardCell
{
}
