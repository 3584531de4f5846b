/*
 * Combat card cell for a repair drone that adds nothing to CombatUnitCardCell.
 */
using UnityEngine;

public class RepairDroneUnitCardCell : CombatUnitCardCell
{
}
