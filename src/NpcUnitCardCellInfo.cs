using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of a non-player unit: the combat card's values and its class.
/// </summary>
public class NpcUnitCardCellInfo : CombatUnitCardCellInfo
{
	public NpcUnitCardCellInfo(Transform prefab, Npc entity) : base(prefab, entity)
	{
	}

	protected override void SetCardVisuals(UnitCardCellBase cell)
	{
		base.SetCardVisuals(cell);

		var card = (NpcUnitCardCell)cell;
		var npc = (Npc)mCellData;
		card.npcClass = npc.Class;
		card.factionLabelText = npc.Level.ToString();
	}
}
