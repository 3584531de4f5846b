using UnityEngine;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;

/// <summary>
/// Gives mines the combat card behaviour unchanged, without adding any members.
/// </summary>
public class MinesUnitCardCell: CombatUnitCardCell
{
}
