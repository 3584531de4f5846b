/*
 * Yields the item dialogs as prefabs for the caller to collect: item management, bank, item
 * details and engineering. Each dialog's callback builds its child objects and sets its fields and
 * button wiring. ItemList gives a scroll view its card prefab, a clipped panel and a table that
 * carries the SpawnPool the cards come from. FilterToggle and EngineeringTab wire controls to the
 * dialog's or view's methods, and ItemCard builds the shared card of the bank list. Button and Key
 * do the wiring for the action buttons.
 */
using System.Collections.Generic;
using PathologicalGames;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using UnityEngine;

namespace Start {
    /// <summary>
    /// The item dialogs (item management, bank, item details, engineering) as prefabs of the dialog
    /// manager, which makes them at start and again after a disconnect.
    /// </summary>
    public partial class Scenes {
        private static IEnumerable<GameObject> ItemDialogs(Builder b) {
            yield return b.Prefab<ItemManagementDialog>("ItemManagementDialog", d => {
                // The three filter toggles share group 41, so NGUI keeps only one of them on at a
                // time. Each change calls OnItemFilterChanged.
                d.equippedFilterToggle = FilterToggle(b, d, "equippedFilterToggle");
                d.inventoryFilterToggle = FilterToggle(b, d, "inventoryFilterToggle");
                d.bankFilterToggle = FilterToggle(b, d, "bankFilterToggle");
                d.itemScrollView = b.Make<GeneralEquipmentItemScrollView>("itemScrollView", d.transform, v => {
                    // The cell prefab is made inside the scroll view's callback so that it can see
                    // v. It also carries a UIToggle and a collider so that it can be tapped and
                    // selected.
                    var cell = b.Prefab<GeneralEquipmentItemCell>("ItemCell", c => c.scrollView = v, typeof(UIToggle), typeof(BoxCollider));
                    // A cell finds the copied list it is spawned in.
                    cell.scrollView = null;
                    v.prefItemCell = cell.transform;
                    // Cells are stacked vertically, 120 pixels apart.
                    v.cellGrid = b.Make<UIGrid>("cellGrid", v.transform, g => {
                        g.arrangement = UIGrid.Arrangement.Vertical;
                        g.cellHeight = 120;
                    });
                }, typeof(UIScrollView), typeof(UIPanel));
                // The actions on the selected item, each button named after its action.
                var actions = new Dictionary<string, EventDelegate.Callback> {
                    { "equip", d.EquipSelectedItem }, { "unequip", d.UnEquipSelectedItem }, { "toBank", d.SelectedItemToBank },
                    { "fromBank", d.SelectedItemFromBank }, { "jettison", d.JettisonSelectedItem }, { "scrap", d.ScrapSelectedItem },
                    { "engineer", d.UpgradeSelectedItem }, { "toAuction", d.SelectedItemToAuction },
                };
                foreach (var action in actions) {
                    // Each key is named after its action, for example equipButton for "equip",
                    // which calls EquipSelectedItem.
                    Key(b, d.transform, action.Key + "Button", action.Key, action.Value);
                }
            }).gameObject;

            yield return b.Prefab<BankManagementDialog>("BankManagementDialog", d => {
                // Group 42 sets the bank's item type toggles apart from the management filters in
                // group 41.
                d.itemTypeToggleGroup = 42;
                // The bank list gets the shared item card prefab through ItemList.
                d.itemsScrollView = b.Make<BankItemScrollView>("itemsScrollView", d.transform, v => ItemList(b, v, ItemCard(b)));
            }).gameObject;

            yield return b.Prefab<ItemDetailsPopup>("ItemDetailsPopup", d => {
                // The rank grid sits inside its own clipped scroll view. UICenterOnChild centres
                // the view on a grid child.
                var ranks = b.Make<UIScrollView>("rankScrollView", d.transform, null, typeof(UIPanel));
                d.rankListingGrid = b.Make<UIGrid>("rankListingGrid", ranks.transform, null, typeof(UICenterOnChild));
                d.itemDetails = b.Make<ItemDetailsCard>("itemDetails", d.transform, c => c.detailsTextList = TextList(b, c.transform));
                // The item card images are loaded from the "items" path. The rarity and rank cards
                // both mark their selection with a yellow border.
                d.itemCardPrefab = b.Prefab<ItemDetailsItemCard>("ItemDetailsItemCard", c => c.resourcePath = "items");
                d.rarityCardPrefab = b.Prefab<ItemDetailsRarityCard>("ItemDetailsRarityCard", c => c.selectedBorderColor = new Color(1f, 1f, 0f));
                d.rankCardPrefab = b.Prefab<ItemDetailsRankCard>("ItemDetailsRankCard", c => c.selectedBorderColor = new Color(1f, 1f, 0f));
                Key(b, d.transform, "close", "Close", d.Hide);
            }).gameObject;

            yield return b.Prefab<ItemEngineeringDialog>("ItemEngineeringDialog", d => {
                d.itemListingView = b.Make<EngineeringItemListingView>("itemListingView", d.transform, l => {
                    // The engineering list builds its own card prefab inline. Each card carries a
                    // toggle and two buttons: one selects the card's item for engineering and one
                    // shows its progress.
                    l.itemScrollView = b.Make<EngineeringItemScrollView>("itemScrollView", l.transform,
                        v => ItemList(b, v, b.Prefab<EngineeringItemCard>("EngineeringItemCard", c => {
                            c.toggle = c.GetComponent<UIToggle>();
                            c.itemEngineering = Button(b, c.transform, "itemEngineering", c.SelectForEngineering);
                            c.itemDetails = Button(b, c.transform, "itemDetails", c.ShowItemProgress);
                        }, typeof(UIWidget), typeof(UIToggle)).transform));
                });
                d.itemEngineeringView = b.Make<ItemEngineeringView>("itemEngineeringView", d.transform, v => {
                    // Each tab pairs an engineering type with the view's method that shows that
                    // action's results. For example, rankUp carries EngineeringType.RankUp and
                    // calls ShowRankUpResults.
                    v.rankUp = EngineeringTab(b, v, "rankUp", EngineeringType.RankUp, v.ShowRankUpResults);
                    v.rankDown = EngineeringTab(b, v, "rankDown", EngineeringType.RankDown, v.ShowRankDownResults);
                    v.classUp = EngineeringTab(b, v, "classUp", EngineeringType.ClassUp, v.ShowClassUpResults);
                    v.classDown = EngineeringTab(b, v, "classDown", EngineeringType.ClassDown, v.ShowClassDownResults);
                    v.augmentRarity = EngineeringTab(b, v, "augmentRarity", EngineeringType.Rarity, v.ShowRarityResults);
                    v.repair = EngineeringTab(b, v, "repair", EngineeringType.Repair, v.ShowRepairResults);
                    // The current and engineered cards are built the same way, each with its own
                    // details text list.
                    v.currentItemCard = b.Make<ItemEngineeringViewItemCard>("currentItemCard", v.transform, c => c.detailsTextList = TextList(b, c.transform));
                    v.engineeredItemCard = b.Make<ItemEngineeringViewItemCard>("engineeredItemCard", v.transform, c => c.detailsTextList = TextList(b, c.transform));
                    // The cost root is kept as a GameObject, and its label is placed under it.
                    v.engineeringCostRoot = b.Make<Transform>("engineeringCostRoot", v.transform).gameObject;
                    v.engineeringCostLabel = b.Make<UILabel>("engineeringCostLabel", v.engineeringCostRoot.transform);
                    // Key returns the execute control, which the view keeps. The other four keys
                    // are only wired and not stored.
                    v.execute = Key(b, v.transform, "execute", "Execute", v.ExecuteEngineering);
                    Key(b, v.transform, "cancelEngineering", "Cancel", v.CancelEngineering);
                    Key(b, v.transform, "deconstruct", "Deconstruct", v.RequestDeconstruct);
                    Key(b, v.transform, "unbind", "Unbind", v.RequistUnbind);
                    Key(b, v.transform, "details", "Details", v.ShowItemDetails);
                });
            }).gameObject;
        }

        /// <summary>
        /// Every filter toggle is parented to the dialog, joins group 41 and reports changes to
        /// OnItemFilterChanged.
        /// </summary>
        private static UIToggle FilterToggle(Builder b, ItemManagementDialog d, string name) {
            return b.Make<UIToggle>(name, d.transform, t => {
                t.group = 41;
                EventDelegate.Add(t.onChange, d.OnItemFilterChanged);
            });
        }

        /// <summary>
        /// A card list: the cards are pooled on the table that lays them out, in a scroll view.
        /// </summary>
        private static void ItemList<T>(Builder b, GeneralItemScrollViewBase<T> v, Transform card) where T : IItemScrollViewContext {
            // The card prefab is set before the scroll view and table are built. The pool the
            // cards come from is the SpawnPool added to the table itself.
            v.prefItemCard = card;
            v.cardScrollView = b.Make<UIScrollView>("cardScrollView", v.transform, null, typeof(UIPanel));
            v.cardTableRoot = b.Make<UITable>("cardTableRoot", v.cardScrollView.transform, null, typeof(SpawnPool));
            v.cardSpawnPool = v.cardTableRoot.GetComponent<SpawnPool>();
        }

        /// <summary>
        /// The item card of the lists: the value row and the note sit in rows of their own, which
        /// the card moves to its bottom edge.
        /// </summary>
        private static Transform ItemCard(Builder b) {
            return b.Prefab<GeneralItemCard>("ItemCard", c => {
                // The credit value and the special note each sit inside a row widget of their own,
                // not directly on the card.
                c.creditValue = b.Make<UILabel>("creditValue", b.Make<UIWidget>("valueRow", c.transform).transform);
                c.specialNote = b.Make<UILabel>("specialNote", b.Make<UIWidget>("noteRow", c.transform).transform);
                // The action bar's height tween starts from 0.
                c.actionBarTween = b.Make<TweenHeight>("actionBar", c.transform, t => t.from = 0, typeof(UIWidget));
                c.actionBarGrid = b.Make<UIGrid>("actionBarGrid", c.actionBarTween.transform);
                // The toggle fetched here is the one added by typeof(UIToggle). The six action
                // buttons each call the matching method on the card.
                c.toggle = c.GetComponent<UIToggle>();
                c.toBank = Button(b, c.transform, "toBank", c.ItemToBank);
                c.toInventory = Button(b, c.transform, "toInventory", c.ItemToInventory);
                c.toAuction = Button(b, c.transform, "toAuction", c.AuctionItem);
                c.scrap = Button(b, c.transform, "scrap", c.SellItem);
                c.jettison = Button(b, c.transform, "jettison", c.JettisonItem);
                c.upgrade = Button(b, c.transform, "upgrade", c.UpgradeItem);
            }, typeof(UIWidget), typeof(UIToggle)).transform;
        }

        /// <summary>
        /// Every details list made here has the same name, "detailsTextList", under whichever
        /// parent it is given.
        /// </summary>
        private static UITextList TextList(Builder b, Transform parent) {
            return b.Make<UITextList>("detailsTextList", parent);
        }

        /// <summary>
        /// A tab of one engineering action; a tap shows its preview and cost.
        /// </summary>
        private static SBUITab EngineeringTab(Builder b, ItemEngineeringView v, string name, EngineeringType type, EventDelegate.Callback show) {
            return b.Make<SBUITab>(name, v.transform, t => {
                // The engineering type is stored on the ItemEngineeringButton added beside the
                // tab, not on the tab.
                t.GetComponent<ItemEngineeringButton>().engineeringType = type;
                EventDelegate.Add(t.onClick, show);
            }, typeof(UIToggle), typeof(ItemEngineeringButton));
        }
    }
}
