/*
 * Card cell for a star port that uses UnitCardCellBase unchanged.
 */
using UnityEngine;

public class StarPortUnitCardCell : UnitCardCellBase
{
}
