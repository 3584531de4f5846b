/*
 * Gives intradictors the combat card behaviour unchanged, without adding any members.
 */
using UnityEngine;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;

public class IntradictorUnitCardCell: CombatUnitCardCell
{
}
