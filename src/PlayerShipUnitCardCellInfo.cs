using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of a player's ship: the combat card's values, level, class and PvP flag.
/// </summary>
public class PlayerShipUnitCardCellInfo : CombatUnitCardCellInfo
{
	public PlayerShipUnitCardCellInfo(Transform prefab, Ship entity) : base(prefab, entity)
	{
	}

	protected override void SetCardVisuals(UnitCardCellBase cell)
	{
		base.SetCardVisuals(cell);

		var card = (PlayerShipUnitCardCell)cell;
		var ship = (Ship)mCellData;
		card.level = ship.Level;
		card.shipClass = ship.Class;
		card.isPvP = ship.PvPFlag;
	}
}
