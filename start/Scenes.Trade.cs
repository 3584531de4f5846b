/*
 * Builds the dialog prefabs for the starport, planet, garrison, player trade and item selection,
 * plus the cargo transfer and jettison dialogs, and yields them to the boot scene's dialog list.
 * Every button comes from Key, which labels it and adds its handler to onClick. Where a view has
 * many buttons of one kind, reflection turns each field name into a method name, so those fields
 * and methods must stay paired. Nested views are built inside the dialog's setup callback, so they
 * become children of the dialog's transform and are stored in its fields before the prefab is
 * returned. ItemCells, BuyButton and ResearchButtons are helpers shared by several dialogs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spellbook.Unity.SBUI;
using UnityEngine;

namespace Start {
    /// <summary>
    /// The starport, planet, garrison, trade and cargo dialogs as prefabs of the dialog manager.
    /// Their taps are wired as the prefabs wire them: to the dialog's or view's methods.
    /// </summary>
    public partial class Scenes {
        /// <summary>
        /// An iterator: no prefab is built until the sequence is enumerated. That happens when
        /// BuildBoot's Concat chain is turned into an array, so the prefabs appear in the order of
        /// these yield statements.
        /// </summary>
        private static IEnumerable<GameObject> TradeDialogs(Builder b) {
            yield return b.Prefab<StarportDialog>("StarportDialog", d => {
                d.resourceMarketView = b.Make<ResourceMarketView>("resourceMarketView", d.transform, v => {
                    // Each exchange button runs the method its field names: buyMaxMetals runs BuyMaxMetals, sellAllMetals SellAlllMetals.
                    foreach (var f in typeof(ResourceMarketView).GetFields().Where(f => f.FieldType == typeof(ResourceExchangeButton))) {
                        var method = char.ToUpper(f.Name[0]) + f.Name.Substring(1).Replace("ellAll", "ellAlll");
                        var button = b.Make<ResourceExchangeButton>(f.Name, v.transform);
                        // CreateDelegate binds by name to a method on this view and throws if none
                        // matches the Callback signature. Adding a ResourceExchangeButton field
                        // without its method therefore fails while the prefab is being built.
                        EventDelegate.Add(button.GetComponent<SBUIButton>().onClick, (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), v, method));
                        f.SetValue(v, button);
                    }
                    // These two act on every resource at once. They are plain keys made by Key,
                    // not ResourceExchangeButton fields, so the loop above never picks them up.
                    Key(b, v.transform, "sellAll", "Sell All", v.SellAllResources);
                    Key(b, v.transform, "sellAllNonMetals", "Sell All But Metals", v.SellAllNonMetalResources);
                });
                d.itemMarketView = b.Make<ItemMarketView>("itemMarketView", d.transform, v => {
                    // Each market cell gets a credits and a BlackDollars buy button, hooked to the
                    // cell's own methods.
                    v.itemScrollView = ItemCells<MarketEquipmentItemCell>(b, v.transform, c => {
                        Key(b, c.transform, "buyWithCredits", "Buy $", c.BuyWithCredits);
                        Key(b, c.transform, "buyWithBlackDollars", "Buy BD", c.BuyWithBlackDollars);
                    });
                });
                // The two tabs switch between the market views, while Repair and Close act on the
                // dialog itself.
                Key(b, d.transform, "resourceMarketTab", "Resources", d.ShowResourceMarketView);
                Key(b, d.transform, "itemMarketTab", "Items", d.ShowItemMarketView);
                Key(b, d.transform, "repair", "Repair", d.DoStarportRepair);
                Key(b, d.transform, "close", "Close", d.Hide);
            }, typeof(UIPanel)).gameObject;

            yield return b.Prefab<PlanetDialog>("PlanetDialog", d => {
                // The views show their ships in the dialog's one profile picture.
                d.shipProfile = b.Make<ShipProfileTexture>("shipProfile", d.transform);
                d.terraformingView = b.Make<PlanetTerraformingView>("terraformingView", d.transform, v => {
                    // Points at the texture made just above, the same instance the ship listing
                    // view receives.
                    v.shipProfile = d.shipProfile;
                    v.viewTitle = "Terraforming";
                    // One donate button per research component, aimed at a planet.
                    ResearchButtons(b, v.transform, ResearchButton.ResearchTargetType.Planet);
                });
                d.shipFactoryView = b.Make<PlanetDialogShipFactoryView>("shipFactoryView", d.transform, v => {
                    v.buyWithCredits = BuyButton(b, v.transform, "buyWithCredits", "Buy $", v.BuyWithCredits);
                    v.buyWithBlackDollars = BuyButton(b, v.transform, "buyWithBlackDollars", "Buy BD", v.BuyWithBlackDollars);
                    v.buyWithRewardPoints = BuyButton(b, v.transform, "buyWithRewardPoints", "Buy RP", v.BuyWithRewardPoints);
                    v.buyWithCombatPoints = BuyButton(b, v.transform, "buyWithCombatPoints", "Buy CP", v.BuyWithCombatPoints);
                    v.useShip = Key(b, v.transform, "useShip", "Use", v.UseShip);
                    // This key lives in the factory view but calls the parent dialog's method, so
                    // the dialog itself switches to the terraforming view.
                    v.showTerraformingView = Key(b, v.transform, "showTerraformingView", "Terraform", d.ShowTerraformingView);
                    // The three colours are green, red and grey, one for each case their field
                    // names give: can buy with that currency, can't afford, not purchasable with
                    // it.
                    v.canPurchaseWithCurrencyColor = new Color(0f, 1f, 0f);
                    v.canNotAffordColor = new Color(1f, 0f, 0f);
                    v.notPurchasableWithCurrencyColor = Color.grey;
                });
                d.shipListingView = b.Make<PlanetShipListingView>("shipListingView", d.transform, v => {
                    v.shipProfile = d.shipProfile;
                    // The card prefab is made inside the listing view's setup and stored as that
                    // view's card prefab.
                    v.prefShipCard = b.Prefab<ShipFactoryShipCard>("ShipFactoryShipCard", c => {
                        c.toggle = c.GetComponent<UIToggle>();
                        // Cards sharing NGUI toggle group 51 act as one radio set, so turning one
                        // card on turns the others off.
                        c.toggle.group = 51;
                        // The status label sits one level down, under a status widget, rather than
                        // directly on the card.
                        c.statusMessage = b.Make<UILabel>("statusMessage", b.Make<UIWidget>("status", c.transform).transform);
                        c.currentShipMessage = "CURRENT SHIP";
                        c.alreadyOwnedMessage = "OWNED";
                    });
                });
                Key(b, d.transform, "factoryTab", "Factory", d.ShowFactoryView);
            }, typeof(UIPanel)).gameObject;

            yield return b.Prefab<GarrisonDialog>("GarrisonDialog", d => {
                d.technologyView = b.Make<GarrisonTechView>("technologyView", d.transform, v => {
                    // Each tech card prefab carries a fresh GarrisonDialogContext and a
                    // BoxCollider, which NGUI needs in order to deliver taps to it.
                    v.prefTechCard = b.Prefab<GarrisonTechCard>("GarrisonTechCard", c => c.context = new GarrisonDialogContext(), typeof(BoxCollider));
                    ResearchButtons(b, v.transform, ResearchButton.ResearchTargetType.Garrison);
                });
                d.itemBankView = b.Make<GarrisonBankView>("itemBankView", d.transform, v => {
                    v.itemScrollView = ItemCells<GarrisonEquipmentItemCell>(b, v.transform, c => {
                        // The cell keeps the two keys' GameObjects, not the buttons: one moves an
                        // item to the ship's inventory and the other moves it to the garrison
                        // bank.
                        c.takeItem = Key(b, c.transform, "takeItem", "Take", c.ItemToInventory).gameObject;
                        c.bankItem = Key(b, c.transform, "bankItem", "Bank", c.ItemToGarrisonBank).gameObject;
                    });
                    Key(b, v.transform, "shipTab", "Ship", v.ShowShipInventory);
                    Key(b, v.transform, "garrisonTab", "Garrison", v.ShowGarrisonBank);
                });
                Key(b, d.transform, "technologyTab", "Technology", d.ShowTechnologyView);
                Key(b, d.transform, "itemsTab", "Items", d.ShowItemBankView);
            }, typeof(UIPanel)).gameObject;

            yield return b.Prefab<TradeDialog>("TradeDialog", d => {
                // The offered amounts are passed to the dialog when an input's onSubmit fires.
                d.creditsInput = b.Make<UIInput>("creditsInput", d.transform, i => EventDelegate.Add(i.onSubmit, d.OnMyOfferedCreditsSubmit));
                d.blackDollarsInput = b.Make<UIInput>("blackDollarsInput", d.transform, i => EventDelegate.Add(i.onSubmit, d.OnMyOfferedBlackDollarsSubmit));
                // Only this key is stored, and only as its GameObject. The Accept and Cancel keys
                // below are kept in no field.
                d.itemSelectButtonRoot = Key(b, d.transform, "selectItem", "Select Item", d.SelectItemFromInventory).gameObject;
                Key(b, d.transform, "acceptTrade", "Accept", d.AcceptTrade);
                Key(b, d.transform, "cancelTrade", "Cancel", d.CancelTrade);
            }, typeof(UIPanel)).gameObject;

            yield return b.Prefab<ItemSelectPopup>("ItemSelectPopup", d => {
                d.itemListingScrollView = b.Make<ItemSelectPopupItemListingScrollView>("itemListingScrollView", d.transform, v => {
                    // The card prefab has no setup callback and gets only an added UIToggle. The
                    // view keeps the prefab's transform.
                    v.prefItemCard = b.Prefab<ItemSelectPopupItemListingCard>("ItemSelectCard", null, typeof(UIToggle)).transform;
                    v.cardScrollView = v.GetComponent<UIScrollView>();
                }, typeof(UIPanel));
                d.acceptItemSelection = Key(b, d.transform, "acceptItem", "Accept", d.OnAcceptItemSelectionClicked);
                d.cancelItemSelection = Key(b, d.transform, "cancelItem", "Cancel", d.OnCancelItemSelectionClicked);
                // The details card is a child of the popup but is stored in no field.
                b.Make<ItemSelectPopupSelectedItemDetailsCard>("selectedItemDetails", d.transform);
            }, typeof(UIPanel)).gameObject;

            // Transfer offers Single, Ten and All per resource, while jettison offers Single, Half
            // and All. The three handlers must be listed as accept, clear and cancel to match
            // CargoDialog's name order.
            yield return CargoDialog<TransferResourcesDialog>(b, "Transfer", "Ten", d => new EventDelegate.Callback[] { d.AcceptRequest, d.ClearRequest, d.CancelnRequest });
            yield return CargoDialog<JettisonResourcesDialog>(b, "Jettison", "Half", d => new EventDelegate.Callback[] { d.AcceptJettisonRequest, d.ClearJettisonRequest, d.CancelJettisonRequest });
        }

        /// <summary>
        /// The transfer or jettison dialog: its amount buttons each run the method their field names
        /// (metalsSingle runs MoveSingleMetal, metalsTen MoveTenMetals, organicsHalf MoveHalfOrganics),
        /// then accept, clear and cancel (acceptTransfer ...).
        /// </summary>
        private static GameObject CargoDialog<T>(Builder b, string what, string part, Func<T, EventDelegate.Callback[]> requests) where T : Component {
            return b.Prefab<T>(what + "ResourcesDialog", d => {
                // Each pair holds a singular, used only by the Single handler, and a plural, used
                // by the field names and the other handlers. Gas and Darkmatter are spelled the
                // same in both.
                foreach (var (one, many) in new[] { ("Metal", "Metals"), ("Organic", "Organics"), ("Gas", "Gas"), ("Radioactive", "Radioactives"), ("Darkmatter", "Darkmatter") }) {
                    foreach (var amount in new[] { "Single", part, "All" }) {
                        // Example: Radioactives with Ten gives field radioactivesTen and method
                        // MoveTenRadioactives, while Single gives radioactivesSingle and
                        // MoveSingleRadioactive.
                        var field = many.ToLower() + amount;
                        var move = (EventDelegate.Callback)Delegate.CreateDelegate(typeof(EventDelegate.Callback), d, "Move" + amount + (amount == "Single" ? one : many));
                        // GetField with no binding flags finds only public fields. If T lacks one
                        // it returns null and SetValue throws, so T must declare all fifteen
                        // fields (five resources times three amounts).
                        typeof(T).GetField(field).SetValue(d, Key(b, d.transform, field, amount, move));
                    }
                }
                var names = new[] { "accept", "clear", "cancel" };
                // requests is called once with the dialog being built, so its delegates are bound
                // to this instance.
                var handlers = requests(d);
                for (var i = 0; i < names.Length; i++) {
                    // The buttons are named by joining the word and the dialog, such as
                    // acceptTransfer or cancelJettison, and labelled with the lower-case word.
                    // handlers must have at least three entries.
                    Key(b, d.transform, names[i] + what, names[i], handlers[i]);
                }
            }, typeof(UIPanel)).gameObject;
        }

        /// <summary>
        /// A list of pooled item cells of type T (its buttons made by cellSetup) in a scroll view.
        /// </summary>
        private static GeneralEquipmentItemScrollView ItemCells<T>(Builder b, Transform parent, Action<T> cellSetup) where T : GeneralEquipmentItemCell {
            return b.Make<GeneralEquipmentItemScrollView>("itemScrollView", parent, v => {
                // The cell prefab is named after its type and gets a UIToggle and a BoxCollider.
                // Its scrollView points at this view only while cellSetup runs.
                var cell = b.Prefab<T>(typeof(T).Name, c => { c.scrollView = v; cellSetup(c); }, typeof(UIToggle), typeof(BoxCollider));
                // A cell finds the copied list it is spawned in.
                cell.scrollView = null;
                v.prefItemCell = cell.transform;
                // The cells are laid out in a vertical grid inside the scroll view.
                v.cellGrid = b.Make<UIGrid>("cellGrid", v.transform, g => g.arrangement = UIGrid.Arrangement.Vertical);
            }, typeof(UIScrollView), typeof(UIPanel));
        }

        /// <summary>
        /// A factory buy button: its border is the component the factory colours.
        /// </summary>
        private static SBUIButton BuyButton(Builder b, Transform parent, string name, string text, EventDelegate.Callback onClick) {
            // Starts from a plain labelled key, then adds a Border sprite as its child.
            var button = Key(b, parent, name, text, onClick);
            var border = b.Make<UISprite>("Border", button.transform);
            // A single button component targets the border, with four fresh default visual states
            // for normal, hover, pressed and disabled.
            button.components = new[] { new SBUIButtonComponent { target = border.gameObject, normal = new SBUIButtonComponentVisualState(), hover = new SBUIButtonComponentVisualState(), pressed = new SBUIButtonComponentVisualState(), disabled = new SBUIButtonComponentVisualState() } };
            return button;
        }

        /// <summary>
        /// The donate buttons, one per research component, named after it.
        /// </summary>
        private static void ResearchButtons(Builder b, Transform parent, ResearchButton.ResearchTargetType target) {
            // Enum.GetValues returns the values sorted by their numbers, so the buttons are made
            // in that order. Each button takes its name from the value's ToString.
            foreach (ResearchButton.ResearchComponentType type in Enum.GetValues(typeof(ResearchButton.ResearchComponentType))) {
                b.Make<ResearchButton>(type.ToString(), parent, r => {
                    r.componentType = type;
                    r.targetType = target;
                });
            }
        }
    }
}
