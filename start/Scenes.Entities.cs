/*
 * Builds the main scene's unit cards and lists, the action buttons and the damage flash, and
 * supplies the entity dialog prefabs. Card turns out one prefab per unit type on a fixed 240 by 60
 * widget. List places four clipped columns side by side under the pooled list manager. The damage
 * flash gets one colour per hit result, plus two sprite colour groups that it tints by matching
 * group ids. The helpers at the end are small factories that the builder methods call repeatedly.
 */
using System;
using System.Collections.Generic;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.SettingsUI;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace Start {
    /// <summary>
    /// The main scene's entity lists, card prefabs, cancel and repair buttons and the damage flash.
    /// </summary>
    public partial class Scenes {
        private void BuildEntities(Builder b, SBUIRoot root) {
            // The manager holds one card prefab per unit type and four list columns. The
            // EntityListScaler passed as an extra component is the one read back by GetComponent.
            b.Make<PooledEntityListManager>("EntityLists", root.transform, m => {
                m.entityListScaler = m.GetComponent<EntityListScaler>();
                // The alias "entityList" is the name UnifiedScaleDialog is given for this scaler,
                // so the two strings must stay equal. Its range is half to double size.
                m.entityListScaler.alias = "entityList";
                m.entityListScaler.min = 0.5f;
                m.entityListScaler.max = 2f;
                m.prefAsteroidCard = Card<AsteroidUnitCardCell>(b, "AsteroidCard");
                m.prefCapturePointCard = Card<CombatUnitCardCell>(b, "CapturePointCard");
                m.prefCargoCard = Card<CargoUnitCardCell>(b, "CargoCard");
                m.prefDefensePlatformCard = Card<DefensePlatformUnitCardCell>(b, "DefensePlatformCard");
                m.prefFighterCard = Card<FighterUnitCardCell>(b, "FighterCard");
                m.prefGarrisonCard = Card<GarrisonUnitCardCell>(b, "GarrisonCard");
                m.prefIntradictorCard = Card<IntradictorUnitCardCell>(b, "IntradictorCard");
                m.prefMinesCard = Card<MinesUnitCardCell>(b, "MinesCard");
                m.prefNpcCard = Card<NpcUnitCardCell>(b, "NpcCard");
                m.prefPlanetCard = Card<PlanetUnitCardCell>(b, "PlanetCard");
                m.prefRepairDroneCard = Card<RepairDroneUnitCardCell>(b, "RepairDroneCard");
                m.prefShipCard = Card<PlayerShipUnitCardCell>(b, "ShipCard");
                // Card returns only the transform, so the ship cell is fetched back to set its
                // title colours: white normally, a light red in PvP.
                var ship = m.prefShipCard.GetComponent<PlayerShipUnitCardCell>();
                ship.defaultTitleColor = Color.white;
                ship.pvpTitleColor = new Color(1f, 0.3f, 0.3f);
                m.prefStarPortCard = Card<StarPortUnitCardCell>(b, "StarPortCard");
                // Columns 0 to 3 sit at x 0, 250, 500 and 750.
                m.listA = List(b, m.transform, "ListA", 0);
                m.listB = List(b, m.transform, "ListB", 1);
                m.listC = List(b, m.transform, "ListC", 2);
                m.listD = List(b, m.transform, "ListD", 3);
            }, typeof(EntityListScaler));

            // The UITable on the cancel object lays out its two sprite buttons.
            b.Make<TibButtonCancelActiveAction>("CancelActions", root.transform, c => {
                c.cancelAttackButton = b.Make<SBUIButton>("cancelAttackButton", c.transform, null, typeof(UISprite));
                c.cancelFollowButton = b.Make<SBUIButton>("cancelFollowButton", c.transform, null, typeof(UISprite));
            }, typeof(UITable));
            // The three repair buttons differ only in their script type. Each gets a sprite, a
            // colour group controller and its event listener.
            RepairButton<TibButtonMetalRepair>(b, root, "MetalRepairButton");
            RepairButton<TibButtonStarportRepair>(b, root, "StarportRepairButton");
            RepairButton<TibButtonBlackDollarRepair>(b, root, "BlackDollarRepairButton");

            b.Make<DamageFlash>("DamageFlash", root.transform, d => {
                // These ids link the flash to the two colour groups made below. They are assigned
                // first because the groups copy them from the flash's fields.
                d.cornerGroupId = 1;
                d.backgroundGroupId = 2;
                d.backgroundAlpha = 0.3f;
                // A miss uses a clear colour, so it shows no tint.
                d.miss = Color.clear;
                d.graze = new Color(1f, 0.68f, 0f);
                d.hit = new Color(1f, 0f, 0f);
                d.critical = new Color(1f, 0f, 1f);
                d.splash = new Color(1f, 0.5f, 0f);
                d.repair = new Color(0f, 1f, 0f);
                d.stun = new Color(0f, 0.5f, 1f);
                // The chained assignment gives collide, deflect, ram, grapple and degrapple the
                // same yellow.
                d.collide = d.deflect = d.ram = d.grapple = d.degrapple = new Color(1f, 1f, 0f);
                // A hit sets the groups' colour and the panel fades from full to nothing in half a second.
                b.Make<SBUISpriteColorGroup>("corners", d.transform, g => g.groupId = d.cornerGroupId, typeof(UISprite));
                b.Make<SBUISpriteColorGroup>("background", d.transform, g => g.groupId = d.backgroundGroupId, typeof(UISprite));
                // The TweenAlpha passed to the builder is the one fetched here.
                var fade = d.GetComponent<TweenAlpha>();
                fade.from = 1f;
                fade.to = 0f;
                fade.duration = 0.5f;
            }, typeof(UIPanel), typeof(TweenAlpha));
        }

        /// <summary>
        /// The dialogs a card leads to, as prefabs of the dialog manager: the ship action overlay and
        /// ship details (the jettison and transfer dialogs the overlay opens are the trade's).
        /// </summary>
        private static IEnumerable<GameObject> EntityDialogs(Builder b) {
            // The six overlay buttons form a 2 by 3 grid by name, from button_1_1 to button_2_3.
            // The depth group controller is added to the dialog itself.
            yield return b.Prefab<ActionOverlayDialog>("ActionOverlayDialog", d => {
                d.button_1_1 = OverlayButton(b, d.transform, "button_1_1");
                d.button_1_2 = OverlayButton(b, d.transform, "button_1_2");
                d.button_1_3 = OverlayButton(b, d.transform, "button_1_3");
                d.button_2_1 = OverlayButton(b, d.transform, "button_2_1");
                d.button_2_2 = OverlayButton(b, d.transform, "button_2_2");
                d.button_2_3 = OverlayButton(b, d.transform, "button_2_3");
            }, typeof(UIWidgetDepthGroupController)).gameObject;

            // The ship images are loaded from the "ships" path.
            yield return b.Prefab<ShipDetailsDialog>("ShipDetailsDialog", d => {
                d.shipImagePath = "ships";
                foreach (var type in new[] { ItemType.Weapon, ItemType.Armor, ItemType.Storage, ItemType.Harvester, ItemType.Engine, ItemType.Computer, ItemType.Special }) {
                    // One slot per equipment type, named by the enum, for example WeaponSlot. Each
                    // slot has an icon, a label and a collider to take taps.
                    b.Make<EquipmentItemSlot>(type + "Slot", d.transform, slot => {
                        slot.itemType = type;
                        b.Make<UITexture>("icon", slot.transform);
                        b.Make<UILabel>("label", slot.transform);
                    }, typeof(BoxCollider));
                }
            }).gameObject;
        }

        /// <summary>
        /// An overlay button: its icon is the button component the icon colours and sprites go to.
        /// </summary>
        private static ActionOverlayDialogButton OverlayButton(Builder b, Transform parent, string name) {
            // The button carries a UIToggle. Its single button component targets the icon, and all
            // four visual states start out as default, empty states.
            return b.Make<ActionOverlayDialogButton>(name, parent, btn => {
                btn.icon = b.Make<UISprite>("icon", btn.transform);
                btn.label = b.Make<UILabel>("label", btn.transform);
                btn.components = new[] {
                    new SBUIButtonComponent {
                        target = btn.icon.gameObject,
                        normal = new SBUIButtonComponentVisualState(),
                        pressed = new SBUIButtonComponentVisualState(),
                        hover = new SBUIButtonComponentVisualState(),
                        disabled = new SBUIButtonComponentVisualState()
                    }
                };
            }, typeof(UIToggle));
        }

        /// <summary>
        /// The portrait cache of one size (the action overlay's and ship details' portraits): ten
        /// portraits for five minutes, a blank default.
        /// </summary>
        private static PortraitCacheInfo Portraits(int size) {
            // The cache keeps at most ten portraits and expires them after 300 seconds. Its
            // default is a new blank texture of the requested size, for example 64 by 64 for
            // Portraits(64).
            return new PortraitCacheInfo { imageSize = size, maxCacheSize = 10, cacheExpireTime = 300f, defaultTexture = new Texture2D(size, size) };
        }

        /// <summary>
        /// A card prefab: the card on a 240x60 widget, with its colour and depth controllers.
        /// </summary>
        private static Transform Card<T>(Builder b, string name) where T : UnitCardCellBase {
            // T must derive from UnitCardCellBase. The callback fetches the widget that the
            // typeof(UIWidget) argument adds and fixes its size.
            return b.Prefab<T>(name, c => {
                c.widget = c.GetComponent<UIWidget>();
                c.widget.width = 240;
                c.widget.height = 60;
                // Both event lists start empty, not null, so later code can add listeners to them.
                c.onClick = new List<EventDelegate>();
                c.onLongPress = new List<EventDelegate>();
            }, typeof(UIWidget), typeof(UISpriteColorGroupController), typeof(UIWidgetDepthGroupController)).transform;
        }

        /// <summary>
        /// A list column: a clipped panel 600 high below its top edge, side by side with the others.
        /// </summary>
        private static UnitCardCellPooledScrollView List(Builder b, Transform parent, string name, int column) {
            return b.Make<UnitCardCellPooledScrollView>(name, parent, l => {
                // With 250 pixels between column origins and a width of 240, neighbouring columns
                // leave a 10-pixel gap. For example, column 2 starts at x 500.
                l.transform.localPosition = new Vector3(250f * column, 0f, 0f);
                // The clip's centre x of 120 and width of 240 make it span x 0 to 240. Its centre
                // y of -300 and height of 600 make it span y -600 to 0, so it hangs below the
                // column's origin.
                l.GetComponent<UIPanel>().baseClipRegion = new Vector4(120f, -300f, 240f, 600f);
            }, typeof(UIPanel));
        }

        /// <summary>
        /// A null callback leaves the button script unconfigured. Only its sprite and colour group
        /// components are added.
        /// </summary>
        private static void RepairButton<T>(Builder b, SBUIRoot root, string name) where T : Component {
            b.Make<T>(name, root.transform, null, typeof(UISprite), typeof(UISpriteColorGroupController),
                typeof(UISpriteColorGroupControllerEventListener));
        }
    }
}
