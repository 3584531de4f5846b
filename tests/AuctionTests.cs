/*
 * End-to-end tests that drive the game client through scripted UI commands and check the auction
 * house three ways: against the client's game state, against the texts on screen and against the
 * server's saved accounts.json. Each test starts from Pilot, which creates a fresh account and
 * waits for a stocked ship. Most tests then open a Peer connection to play the other side of a
 * trade. Auctions are set up either by zed through Post or by the pilot through DoAuctionPost, and
 * reached through the dialog with Browse, ShowMyAuctions or ShowMyWatchList. Server replies arrive
 * over frames, so every check on data that crosses the connection waits in game.Until before it
 * asserts.
 */
using System.IO;
using System.Linq;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using Xunit;

namespace Tests {
    /// <summary>
    /// The auction house: the watch list, browsing by type and rarity, the own auctions, watching,
    /// bids and buyouts, cancelling and posting. "pilot" plays the client (player 1); "zed" is a
    /// second player on his own connection (player 2), whose auctions are 200001, 200002, ...
    /// </summary>
    public class AuctionTests {
        /// <summary>
        /// Item codes the tests post and then look for again, always matched as whole strings; the
        /// tests expect Hold to show as Rare Hold III, to list under Storage and Rare, and Missile
        /// to list under Weapon and Rare.
        /// </summary>
        private const string Hold = "Storage.0.3.None.Rare.100.0.0";
        private const string Missile = "Weapon.1.4.None.Rare.100.0.0";

        private static Game Pilot() {
            var game = new Game().AtLogin();
            game.CreateAccount("pilot", "secret", "secret", 0, true);
            // Waits for a non-empty ship inventory as well as the scene, because several tests
            // take the Hold or a Harvester straight from MyShip.Inventory.
            game.Until(() => game.inMainScene && TibProxy.gameState.MyShip.Inventory.Count > 0);
            return game;
        }

        /// <summary>
        /// zed's auction of the item, once the server has listed it.
        /// </summary>
        private static void Post(Game game, Peer zed, string item, int buyout, int id) {
            // The start bid is always 400, which the cards show as Next Bid: $400; a buyout of 0
            // shows as -= No Buyout =-.
            zed.Send("AUCTIONPOST", item, "400", buyout.ToString());
            // The caller must pass the id the server will give this post, counted in the order of
            // zed's posts, or this wait is never met; watching the saved file works even before
            // the client has fetched any page of auctions.
            game.Until(() => ServerAccounts(game).Contains("\"Id\": " + id));
        }

        private static string ServerAccounts(Game game) {
            // Read fresh on every call, so polling it inside Until sees each new save.
            return File.ReadAllText(Path.Combine(game.dataPath, "server", "accounts.json"));
        }

        private static AuctionHouseItemCell[] Cards() {
            // Only the cells of the pooled scroll view, not the card listing, so an empty array
            // means that view shows no auction.
            return Game.Find<AuctionHousePooledItemScrollView>().GetComponentsInChildren<AuctionHouseItemCell>();
        }

        private static void Browse(Game game, string type, string rarity) {
            // The filter view is opened before the type and rarity are picked, and both picks come
            // before the submit; the second test shows a submit with no pick is refused.
            game.Run("call AuctionHouseDialog.Show");
            game.Run("call AuctionHouseItemListingView.OpenFilterView");
            game.Run($"call AuctionHouseFilterView.On{type}Selected");
            game.Run($"call AuctionHouseFilterView.On{rarity}Selected");
            game.Run("call AuctionHouseFilterView.OnSubmitRarityTypeQuery");
        }

        [Fact]
        public void WatchListOpensOnTheWatchedAuctionsOfThisServer() {
            using (var game = Pilot())
            using (var zed = new Peer(game, "zed")) {
                Post(game, zed, Hold, 20000, 200001);
                var watch = TibProxy.gameState.MySettings.AuctionWatch;
                // Two watches of the same auction id, on servers 0 and 3; the single card later
                // shows that only the server 0 entry is listed.
                watch.Add(new AuctionWatcher { AuctionID = 200001, ServerID = 0 });
                watch.Add(new AuctionWatcher { AuctionID = 200001, ServerID = 3 });
                // The watch list is changed only in memory, then the test reconnects, so auction
                // 200001 reaches the client through login and not through any browse.
                game.Run("call TibProxyDisconnect.Disconnect");
                game.AtLogin();
                game.Login("pilot", "secret");
                game.Until(() => game.inMainScene && TibProxy.gameState.Auctions.Get(200001) != null);

                // Each button press is an OnPress true then false, a touch down and up; the 60
                // frames give the overlay time to open first.
                game.Run("call PlayerShipUnitCardCell.OnPress true");
                game.Frames(60);
                game.Run("call ActionOverlayDialog.button_2_2.OnPress true");
                game.Run("call ActionOverlayDialog.button_2_2.OnPress false");
                game.Until(() => Cards().Length > 0);
                game.Frames(5);
                var card = Cards().Single();
                Assert.Equal("MY WATCH LIST", DialogManager.GetDialog<AuctionHouseDialog>().subTitle.text);
                Assert.Equal("[0070dd]Rare Hold III[-]", card.title.text);
                // The buyout line pairs $20,000 with 2 BlackDollars and the fifth test pairs
                // 300,000 credits with 30, both fitting 10,000 credits per BlackDollar.
                Assert.Equal("Seller: zed\nCredit Buyout: $20,000\nBlackDollar Buyout: 2\nNext Bid: $400\n23h 59m Remaining", card.auctionDetails.text);
                Assert.True(card.bid.gameObject.activeSelf);
                Assert.True(card.watchToggle.value);
                // Listed once: the card listing stays off.
                Assert.Single(game.Run("show").Split('\n'), l => l.EndsWith("/bid [button]"));
            }
        }

        [Fact]
        public void BrowseByTypeAndRarityAsksForThatPageAndRefusesAnEmptyPick() {
            using (var game = Pilot())
            using (var zed = new Peer(game, "zed")) {
                Post(game, zed, Hold, 0, 200001);
                game.Run("call AuctionHouseDialog.Show");
                game.Run("call AuctionHouseItemListingView.OpenFilterView");
                // Submitted with neither type nor rarity picked: the filter stays the watch list,
                // the filter view stays open, and auction 200001, which only the server holds, is
                // never fetched.
                game.Run("call AuctionHouseFilterView.OnSubmitRarityTypeQuery");
                Assert.IsType<MyWatchListFilter>(DialogManager.GetDialog<AuctionHouseDialog>().context.filter);
                Assert.True(Game.Find<AuctionHouseFilterView>().gameObject.activeInHierarchy);
                Assert.Null(TibProxy.gameState.Auctions.Get(200001));

                game.Run("call AuctionHouseFilterView.OnStorageSelected");
                game.Run("call AuctionHouseFilterView.OnRareSelected");
                game.Run("call AuctionHouseFilterView.OnSubmitRarityTypeQuery");
                game.Until(() => Cards().Length > 0);
                game.Frames(2);
                Assert.Equal("[0070dd]Rare Storages[-]", DialogManager.GetDialog<AuctionHouseDialog>().subTitle.text);
                Assert.Equal("Rare Hold III", Cards().Single().auction.Item.LongName);
                // Posted with a buyout of 0, so the card shows the no-buyout text.
                Assert.Contains("-= No Buyout =-", Cards().Single().auctionDetails.text);
            }
        }

        [Fact]
        public void MyAuctionsListsOnlyTheOwnAuctions() {
            using (var game = Pilot())
            using (var zed = new Peer(game, "zed")) {
                Post(game, zed, Hold, 0, 200001);
                var state = TibProxy.gameState;
                // The pilot's own Hold at a start bid of 500 and no buyout; the pilot's auctions
                // are numbered from 100001, as the later assert on card.auction.ID shows.
                state.DoAuctionPost(state.MyShip.Inventory.First(i => i.Code == Hold), 500, 0);
                // Browsing first loads zed's auction into the client as well, so the single card
                // below proves the own-auction view leaves out a foreign auction the client
                // already knows.
                Browse(game, "Storage", "Rare");
                game.Until(() => state.Auctions.Values.Count() == 2);

                game.Run("call AuctionHouseItemListingView.ShowMyAuctions");
                game.Until(() => Cards().Length > 0);
                game.Frames(30);
                Assert.Equal("MY POSTED AUCTIONS", DialogManager.GetDialog<AuctionHouseDialog>().subTitle.text);
                var card = Cards().Single();
                Assert.Equal(100001, card.auction.ID);
                Assert.StartsWith("Seller: pilot\n", card.auctionDetails.text);
                Assert.True(card.cancel.gameObject.activeSelf);
                // An own auction offers cancel but no bid.
                Assert.False(card.bid.gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheWatchToggleSavesAndDropsTheAuctionInTheAccountsWatchList() {
            using (var game = Pilot())
            using (var zed = new Peer(game, "zed")) {
                Post(game, zed, Hold, 0, 200001);
                Browse(game, "Storage", "Rare");
                game.Until(() => Cards().Length > 0);
                var accounts = Path.Combine(game.dataPath, "Accounts.xml");

                // Accounts.xml is read right after the toggle with no wait, so the watch must be
                // saved at once.
                game.Run("set AuctionHouseItemCell.watchToggle.value true");
                Assert.True(TibProxy.gameState.Auctions.Get(200001).IsWatched);
                Assert.Contains("<AuctionID>200001</AuctionID>", File.ReadAllText(accounts));
                game.Run("call AuctionHouseItemListingView.ShowMyWatchList");
                game.Until(() => Cards().Length > 0);

                // Unchecking inside the watch list view both empties AuctionWatch and removes the
                // card from that view.
                game.Run("set AuctionHouseItemCell.watchToggle.value false");
                Assert.Empty(TibProxy.gameState.MySettings.AuctionWatch);
                Assert.DoesNotContain("<AuctionID>", File.ReadAllText(accounts));
                game.Until(() => Cards().Length == 0);
            }
        }

        [Fact]
        public void BidsHoldCreditsAndBuyoutsMoveTheMoneyAndTheItem() {
            using (var game = Pilot())
            using (var zed = new Peer(game, "zed")) {
                var state = TibProxy.gameState;
                // zed first takes a Missile out of his bank so that he holds one to post.
                zed.Send("FROMBANK", Missile);
                Post(game, zed, Missile, 300000, 200001);
                Post(game, zed, Hold, 20000, 200002);

                Browse(game, "Weapon", "Rare");
                game.Until(() => Game.Find<AuctionHouseItemCell>()?.auction != null);
                // The Missile's 300,000 buyout costs 30 BlackDollars, more than the pilot holds,
                // so only the popup opens.
                game.Run("call AuctionHouseItemCell.OnBuyoutBlackDollars");
                Assert.True(DialogManager.GetDialog<BlackDollarPopupDialog>().isVisible);
                Assert.Equal("That requires 30 BlackDollars!", DialogManager.GetDialog<BlackDollarPopupDialog>().messageText.text);
                game.Run("call BlackDollarPopupDialog.OnCloseClicked");

                Browse(game, "Storage", "Rare");
                game.Until(() => Cards().Length > 0);
                game.Frames(2);
                // The credit buyout is off because $20,000 is more than the pilot's credits: the
                // bid below leaves 600 of 1000.
                Assert.False(Cards().Single().buyoutCredits.isEnabled);
                game.Run("call AuctionHouseItemCell.OnBid");
                // A bid of 400 holds 400 of the 1000 credits, leaving 600, and raises the next bid
                // to 440, which is 400 plus ten percent.
                game.Until(() => state.Auctions.Get(200002).NextBid == 440 && state.Bank.Credits == 600);
                Assert.Same(state.MyPlayer, state.Auctions.Get(200002).Bidder);

                game.Run("call AuctionHouseItemCell.OnBuyoutBlackDollars");
                // Paying 2 BlackDollars leaves 23, so the pilot had 25; the 400 held for the bid
                // come back, bringing the credits to 1000 again, and the Hold arrives in the bank.
                game.Until(() => state.Auctions.Get(200002) == null && state.Bank.BlackDollars == 23);
                Assert.Equal(1000, state.Bank.Credits);
                Assert.Contains(state.Bank.Items, i => i.Code == Hold);
                // Then waits for the server's saved accounts to show a BlackDollars value of 27.
                game.Until(() => ServerAccounts(game).Contains("\"BlackDollars\": 27"));
                // The bought auction's card leaves the view.
                game.Until(() => Cards().Length == 0);
            }
        }

        [Fact]
        public void OnlyAnOwnAuctionWithoutABidIsCancelledAndItsItemComesBack() {
            using (var game = Pilot())
            using (var zed = new Peer(game, "zed")) {
                var state = TibProxy.gameState;
                state.DoAuctionPost(state.MyShip.Inventory.First(i => i.Code == Hold), 400, 0);
                game.Until(() => state.Auctions.Get(100001) != null);
                // A Harvester from the starting inventory, posted as the second auction, 100002.
                var drill = state.MyShip.Inventory.First(i => i.Type == TheInfiniteBlack.Library.Items.ItemType.Harvester);
                state.DoAuctionPost(drill, 100, 0);
                game.Until(() => state.Auctions.Get(100002) != null);
                // zed bids only on the second auction; with a bidder it can no longer be
                // cancelled.
                zed.Send("AUCTIONBID", "100002", "100");
                game.Until(() => state.Auctions.Get(100002).Bidder != null);
                Assert.False(state.Auctions.Get(100002).CanCancel);

                game.Run("call AuctionHouseDialog.Show");
                game.Run("call AuctionHouseItemListingView.ShowMyAuctions");
                game.Until(() => Cards().Length == 2);
                game.Frames(5);
                // Sorted by ID, because the order on screen is not what this test checks.
                var cards = Cards().OrderBy(c => c.auction.ID).ToArray();
                Assert.True(cards[0].cancel.gameObject.activeSelf);
                Assert.False(cards[1].cancel.gameObject.activeSelf);

                cards[0].OnCancelAuction();
                // The cancelled Hold comes back into the bank.
                game.Until(() => state.Auctions.Get(100001) == null && state.Bank.Items.Any(i => i.Code == Hold));
                game.Until(() => Cards().Length == 1);
            }
        }

        [Fact]
        public void TheCellsStackOneBelowTheOtherInTheOrderTheSortTogglePicks() {
            using (var game = Pilot()) {
                var state = TibProxy.gameState;
                state.DoAuctionPost(state.MyShip.Inventory.First(i => i.Code == Hold), 400, 0);
                game.Until(() => state.Auctions.Get(100001) != null);
                state.DoAuctionPost(state.MyShip.Inventory.First(i => i.Type == TheInfiniteBlack.Library.Items.ItemType.Harvester), 100, 0);
                game.Until(() => state.Auctions.Get(100002) != null);
                game.Run("call AuctionHouseDialog.Show");
                game.Run("call AuctionHouseItemListingView.ShowMyAuctions");
                // Top to bottom, each cell's depth below the top: by name (Common Drill, Rare Hold III), then by time left.
                game.Until(() => Stacked() == "100002 0, 100001 100");
                // Sorting by time left puts the earlier post, 100001, on top.
                game.Run("set AuctionHouseItemListingView.timeSortToggle.value true");
                game.Until(() => Stacked() == "100001 0, 100002 100");

                // The card listing builds in that order too, each auction once when the filter is set again mid-build.
                var listing = Game.Find<AuctionHouseItemListingScrollView>();
                // Enabling the card listing starts its build; ShowMyAuctions is sent again once
                // its first card exists, to set the filter while the build is still running.
                listing.enabled = true;
                game.Until(() => ListingCards(listing).Length == 1);
                game.Run("call AuctionHouseItemListingView.ShowMyAuctions");
                game.Until(() => ListingCards(listing).Length == 2);
                game.Frames(30);
                // Highest localPosition.y first, so the array reads from top to bottom.
                Assert.Equal(new[] { 100001, 100002 }, ListingCards(listing).OrderByDescending(c => c.transform.localPosition.y).Select(c => c.auctionId));
            }
        }

        private static AuctionHouseItemListingCard[] ListingCards(AuctionHouseItemListingScrollView listing) {
            return listing.cardTableRoot.GetComponentsInChildren<AuctionHouseItemListingCard>();
        }

        private static string Stacked() {
            // Each cell becomes its auction ID and its depth, the negated localPosition.y; a cell
            // with no auction gives an empty ID, so any such cell makes the string differ from the
            // expected one.
            return string.Join(", ", Cards().OrderByDescending(c => c.transform.localPosition.y).Select(c => c.auction?.ID + " " + -c.transform.localPosition.y));
        }

        [Fact]
        public void PostingAnItemThatBindsWhenEquippedSaysWhy() {
            using (var game = Pilot()) {
                game.Run("call ItemManagementDialog.Show TibProxy.gameState.MyShip 1");
                game.Frames(5);
                // ItemCell6 holds the Uncommon Targeting that the expected message names.
                game.Run("set GeneralEquipmentItemCell[ItemCell6]._toggle.value true");
                // A press and release of the to-auction button opens the create view; the submit
                // then ends in the popup instead of a post.
                game.Run("call SBUIButton[toAuctionButton].OnPress true");
                game.Run("call SBUIButton[toAuctionButton].OnPress false");
                game.Run("call CreateAuctionView.OnSubmitAuctionClicked");
                // The popup is waited for first, then its text is read from the show dump.
                game.Until(() => Game.popup.isVisible);
                Assert.Contains("PopupMessageDialog/messageText: \"Uncommon Targeting can't be auctioned: it binds when equipped.\"", game.Run("show"));
            }
        }

        [Fact]
        public void PostingFromTheItemsShowsTheFeeAndListsTheAuction() {
            using (var game = Pilot()) {
                var state = TibProxy.gameState;
                game.Run("call ItemManagementDialog.Show TibProxy.gameState.MyShip 1");
                game.Frames(3);
                game.Frames(2);
                game.Run("set GeneralEquipmentItemCell[ItemCell4]._toggle.value true");
                game.Run("call SBUIButton[toAuctionButton].OnPress true");
                game.Run("call SBUIButton[toAuctionButton].OnPress false");
                game.Frames(3);
                var show = game.Run("show");
                Assert.Contains("newAuctionView/itemTitle: \"[0070dd]Rare Hold III[-]\"", show);
                // The fee is $200 for a $400 start bid, and posting later takes exactly that:
                // credits go from 1000 to 800.
                Assert.Contains("newAuctionView/auctionPostingFee: \"$200\"", show);
                Assert.Contains("newAuctionView/itemStartBid/label: \"$400\"", show);
                Assert.Contains("newAuctionView/itemBuyout/label: \"-= NO BUYOUT =-\"", show);

                game.Run("call CreateAuctionView.OnSetBuyoutClicked");
                game.Run("set CreateAuctionView.itemBuyout.value 20000");
                // Submit turns the raw 20000 into $20,000.
                game.Run("call CreateAuctionView.itemBuyout.Submit");
                Assert.Equal("$20,000", Game.Find<CreateAuctionView>().itemBuyout.value);
                game.Run("call CreateAuctionView.OnSubmitAuctionClicked");
                // The dialog closes at once, before the server has answered.
                Assert.False(DialogManager.GetDialog<CreateAuctionDialog>().isVisible);

                game.Until(() => state.Auctions.Get(100001) != null && state.Bank.Credits == 800);
                var auction = state.Auctions.Get(100001);
                Assert.Equal(Hold, auction.Item.Code);
                // A $20,000 buyout brings a BlackDollar buyout of 2, as in the first test.
                Assert.Equal(new[] { 400, 20000, 2 }, new[] { auction.NextBid, auction.BuyoutCredits, auction.BuyoutBlackDollars });
                // The posted Hold has left the ship.
                Assert.DoesNotContain(state.MyShip.Inventory, i => i.Code == Hold);
            }
        }
    }
}
