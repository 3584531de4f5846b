/*
 * Gives garrisons the combat card behaviour unchanged, without adding any members.
 */
using UnityEngine;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;

public class GarrisonUnitCardCell: CombatUnitCardCell
{
}
