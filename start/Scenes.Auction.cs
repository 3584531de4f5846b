/*
 * Builds the auction house and create-auction dialog prefabs through the Builder; each lambda
 * wires child objects, buttons and callbacks into the fields of the component being built.
 * AuctionDialogs is an iterator, so each dialog is built only when the caller's enumeration
 * reaches it. The listing card and the item cell come from helper methods that build a fresh
 * prefab on each call, which is then assigned to a scroll view's template field.
 */
using System.Collections.Generic;
using PathologicalGames;
using Spellbook.Unity.SBUI;
using UnityEngine;

namespace Start {
    /// <summary>
    /// The auction house (listing with its cards and cells, the filter view) and the create-auction
    /// dialog as prefabs of the dialog manager.
    /// </summary>
    public partial class Scenes {
        private static IEnumerable<GameObject> AuctionDialogs(Builder b) {
            yield return b.Prefab<AuctionHouseDialog>("AuctionHouseDialog", d => {
                d.itemListingView = b.Make<AuctionHouseItemListingView>("itemListingView", d.transform, v => {
                    Key(b, v.transform, "filterButton", "Filter", v.OpenFilterView);
                    Key(b, v.transform, "myAuctionsButton", "My Auctions", v.ShowMyAuctions);
                    Key(b, v.transform, "watchListButton", "Watch List", v.ShowMyWatchList);
                    v.alphaSortToggle = SortToggle(b, v, "alphaSortToggle");
                    v.timeSortToggle = SortToggle(b, v, "timeSortToggle");
                    // The house lists with the pooled cells; the card listing stays in the prefab, switched off.
                    v.itemListing = b.Make<AuctionHouseItemListingScrollView>("itemListing", v.transform, l => {
                        l.enabled = false;
                        l.updateFrequency = 1f;
                        l.prefItemCard = ListingCard(b).transform;
                        l.cardScrollView = b.Make<UIScrollView>("cardScrollView", l.transform, null, typeof(UIPanel));
                        // SpawnPool is passed as an extra component type so that the GetComponent
                        // on the next line finds it; without it cardSpawnPool would be null.
                        l.cardTableRoot = b.Make<UITable>("cardTableRoot", l.cardScrollView.transform, null, typeof(SpawnPool));
                        l.cardSpawnPool = l.cardTableRoot.GetComponent<SpawnPool>();
                    });
                    v.pooledItemListing = b.Make<AuctionHousePooledItemScrollView>("pooledItemListing", v.transform, p => {
                        p.prefCell = ItemCell(b).transform;
                        // The cell table is named cellPool and, like the card table, gets a
                        // SpawnPool that the next line reads back.
                        p.cellTableRoot = b.Make<UITable>("cellPool", p.transform, null, typeof(SpawnPool));
                        p.cellPool = p.cellTableRoot.GetComponent<SpawnPool>();
                    });
                });
                d.auctionFilterView = b.Make<AuctionHouseFilterView>("auctionFilterView", d.transform, v => {
                    // Each key is both the object name and the button label, and each value is the
                    // view's handler: seven item types, then six rarities, all built by the loop
                    // below.
                    var picks = new Dictionary<string, EventDelegate.Callback> {
                        { "Weapon", v.OnWeaponSelected }, { "Armor", v.OnArmorSelected }, { "Storage", v.OnStorageSelected },
                        { "Engine", v.OnEngineSelected }, { "Computer", v.OnComputerSelected }, { "Harvester", v.OnHarvesterSelected },
                        { "Special", v.OnSpecialSelected }, { "Uncommon", v.OnUncommonSelected }, { "Rare", v.OnRareSelected },
                        { "UltraRare", v.OnUltraRareSelected }, { "Legendary", v.OnLegendarySelected },
                        { "Precursor", v.OnPrecursorSelected }, { "Ultimate", v.OnUltimateSelected },
                    };
                    foreach (var pick in picks) {
                        Key(b, v.transform, pick.Key, pick.Key, pick.Value);
                    }
                    // Submit stays outside the dictionary, because its object name and its label
                    // differ.
                    Key(b, v.transform, "submitButton", "Submit", v.OnSubmitRarityTypeQuery);
                });
            }).gameObject;

            yield return b.Prefab<CreateAuctionDialog>("CreateAuctionDialog", d => {
                d.newAuctionView = b.Make<CreateAuctionView>("newAuctionView", d.transform, v => {
                    v.itemStartBid = b.Make<UIInput>("itemStartBid", v.transform, null, typeof(UIEventTrigger));
                    v.itemBuyout = b.Make<UIInput>("itemBuyout", v.transform, null, typeof(UIEventTrigger));
                    // Each price input has its own button, and the last two buttons post or cancel
                    // the auction.
                    Key(b, v.transform, "startBidButton", "Start Bid", v.OnStartBidClicked);
                    Key(b, v.transform, "buyoutButton", "Buyout", v.OnSetBuyoutClicked);
                    Key(b, v.transform, "submitButton", "Post Auction", v.OnSubmitAuctionClicked);
                    Key(b, v.transform, "cancelButton", "Cancel", v.OnCancelClicked);
                });
            }).gameObject;
        }

        /// <summary>
        /// Shared by the two sort toggles so they get the same group and the same handler.
        /// </summary>
        private static UIToggle SortToggle(Builder b, AuctionHouseItemListingView v, string name) {
            return b.Make<UIToggle>(name, v.transform, t => {
                // Toggles sharing a nonzero group are exclusive, so at most one sort order is on
                // at a time.
                t.group = 51;
                EventDelegate.Add(t.onChange, v.OnSortOrderChanged);
            });
        }

        /// <summary>
        /// The listing's card: its action buttons sit in the action bar, which the card shows or
        /// hides as one child.
        /// </summary>
        private static AuctionHouseItemListingCard ListingCard(Builder b) {
            // Card and cell are built alike: minimum height 120, an action bar grid holding
            // cancel, bid and both buyout buttons, with Key's results kept in the component's
            // fields. The extra UIDragScrollView lets a drag that starts on a card scroll the card
            // view.
            return b.Prefab<AuctionHouseItemListingCard>("AuctionCard", c => {
                c.minHeight = 120;
                c.actionBarGrid = b.Make<UIGrid>("actionBarGrid", c.transform);
                c.cancel = Key(b, c.actionBarGrid.transform, "cancel", "Cancel", c.CancelAuction);
                c.bid = Key(b, c.actionBarGrid.transform, "bid", "Bid", c.Bid);
                c.buyoutCredits = Key(b, c.actionBarGrid.transform, "buyoutCredits", "Buyout $", c.BuyoutCredits);
                c.buyoutBlackDollars = Key(b, c.actionBarGrid.transform, "buyoutBlackDollars", "Buyout BD", c.BuyoutBlackDollars);
                // Details sits on the card itself, outside the action bar, so it stays visible
                // when the bar is hidden.
                Key(b, c.transform, "detailsButton", "Details", c.OnItemDetailsClicked);
            }, typeof(UIWidget), typeof(UIDragScrollView));
        }

        /// <summary>
        /// The cell differs from the card: it uses the On-prefixed handlers, has a watch toggle
        /// instead of a details button, and has no UIDragScrollView.
        /// </summary>
        private static AuctionHouseItemCell ItemCell(Builder b) {
            return b.Prefab<AuctionHouseItemCell>("AuctionCell", c => {
                c.minHeight = 120;
                c.actionBarGrid = b.Make<UIGrid>("actionBarGrid", c.transform);
                c.cancel = Key(b, c.actionBarGrid.transform, "cancel", "Cancel", c.OnCancelAuction);
                c.bid = Key(b, c.actionBarGrid.transform, "bid", "Bid", c.OnBid);
                c.buyoutCredits = Key(b, c.actionBarGrid.transform, "buyoutCredits", "Buyout $", c.OnBuyoutCredits);
                c.buyoutBlackDollars = Key(b, c.actionBarGrid.transform, "buyoutBlackDollars", "Buyout BD", c.OnBuyoutBlackDollars);
                // The watch toggle reports every change to OnToggleWatch.
                c.watchToggle = b.Make<UIToggle>("watchToggle", c.transform, t => EventDelegate.Add(t.onChange, c.OnToggleWatch));
            }, typeof(UIWidget));
        }
    }
}
