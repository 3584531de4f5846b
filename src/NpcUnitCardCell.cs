/*
 * Card cell for an NPC combat unit that adds a faction label and an entity icon to the shared
 * combat card. The icon is chosen from npcClass: nine pirate classes borrow a player ship sprite,
 * and every other class uses an NPC sprite named from its enum value. UpdateVisuals runs each
 * frame from the base Update, so the icon follows changes to npcClass without a separate refresh
 * call.
 */
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class NpcUnitCardCell : CombatUnitCardCell {
    public UISprite entitySprite;
    public UILabel factionLabel;

    public string npcSpritePrefix = "entity_npc_";

    public NpcClass npcClass { get; set; }
    public string factionLabelText {
        get{
            return (factionLabel) ? factionLabel.text : string.Empty;
        }
        set{
            if (factionLabel)
                factionLabel.text = value;
        }
    }

    /// <summary>
    /// The sprite name is the prefix followed by the class's integer value, so an NpcClass whose
    /// value is 7 gives "entity_npc_7".
    /// </summary>
    public string npcSprite {
        get{
            return string.Format("{0}{1}", npcSpritePrefix, ((int)npcClass));
        }
    }

    public string entityShipSpritePrefix = "entity_ship_";

    public override void ResetVisuals(){
        base.ResetVisuals();

        // The label is cleared through factionLabelText, so a missing label is skipped, but
        // entitySprite must be assigned.
        factionLabelText = string.Empty;
        entitySprite.spriteName = string.Empty;
    }

    public override void UpdateVisuals(){
        base.UpdateVisuals();
        SetNpcIcon();
    }

    string 	entityShipSprite (ShipClass sc) {
        return string.Format("{0}{1}", entityShipSpritePrefix, ((int)sc));
    }

    /// <summary>
    /// Pirate classes take sprite names built with entityShipSpritePrefix rather than
    /// npcSpritePrefix.
    /// </summary>
    void SetNpcIcon () {
        switch (npcClass) {
        case NpcClass.PirateCarrier:
            entitySprite.spriteName = entityShipSprite(ShipClass.VelocesNovA);
            break;
        case NpcClass.PirateCommander:
            entitySprite.spriteName = entityShipSprite(ShipClass.HematiteBattlecruiser);
            break;
        case NpcClass.PirateHeavyCruiser:
            entitySprite.spriteName = entityShipSprite(ShipClass.DurangoFrigate);
            break;
        case NpcClass.PirateMoth:
            entitySprite.spriteName = entityShipSprite(ShipClass.TopazCruiser);
            break;
        case NpcClass.PirateSentry:
            entitySprite.spriteName = entityShipSprite(ShipClass.UnitySuperCarrier);
            break;
        case NpcClass.PirateSuperCarrier:
            entitySprite.spriteName = entityShipSprite(ShipClass.OnyxFang);
            break;
        case NpcClass.PirateSuperFrigate:
            entitySprite.spriteName = entityShipSprite(ShipClass.GarnetBattleRipper);
            break;
        case NpcClass.PirateSuperHeavyCruiser:
            entitySprite.spriteName = entityShipSprite(ShipClass.RhodoniteVoidJumper);
            break;
        case NpcClass.PirateSuperSentry:
            entitySprite.spriteName = entityShipSprite(ShipClass.ItaniteOmniShip);
            break;
        default:
            entitySprite.spriteName = npcSprite;
            break;
        }
    }
}
