/*
 * Drives a fresh game client, logged into a local server, through its dialogs and console commands
 * to check every kind of exchange. Each test gets its game from AtEarth and may add a second
 * connection with Bob. It acts by tapping buttons or calling component methods, then waits with
 * Until for the static TibProxy.gameState to show the server's answer before asserting. The
 * starting wealth seen across the tests is 1000 credits, 25 black dollars, 50 metals and seven
 * items, and every numeric expectation is traced from those values.
 */
using System.Linq;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using Xunit;

namespace Tests {
    /// <summary>
    /// The starport's resource and item markets and repair, cargo transfer and jettison, trades,
    /// the planet's factory and terraforming, and the garrison, through the dialogs and the server.
    /// </summary>
    public class TradeTests {
        /// <summary>
        /// The same value serves as both coordinates of the starting sector; AtEarth(Earth + 1)
        /// shifts only X, to the neighbouring sector that has the planet and garrison.
        /// </summary>
        internal const int Earth = Server.GameServer.EarthX;

        /// <summary>
        /// A second player (a plain connection) in the own sector.
        /// </summary>
        internal static Peer Bob(Game game) {
            // The returned peer is disposable and each test holds it in a using block. The waits
            // make sure the server knows bob before moving him, and that the client sees his ship
            // before the caller looks it up with Other.
            var bob = new Peer(game, "bob");
            game.Until(() => game.scenes.server.IsOnline("bob"));
            game.scenes.server.MoveTo("bob", Earth, Earth);
            game.Until(() => Other() != null);
            return bob;
        }

        /// <summary>
        /// Waits first for the main scene and a non-empty inventory, so the initial ship data has
        /// arrived before the server moves the pilot. The final wait accepts either a visible
        /// starport card or a garrison, which lets the same helper serve both the starport sector
        /// and the garrison sector.
        /// </summary>
        private static Game AtEarth(int x = Earth) {
            var game = new Game().AtLogin();
            game.CreateAccount("pilot", "secret", "secret");
            game.Until(() => game.inMainScene && TibProxy.gameState.MyShip.Inventory.Count > 0);
            game.scenes.server.MoveTo("pilot", x, Earth);
            game.Until(() => TibProxy.gameState.MyLoc.X == x && (Game.Find<StarPortUnitCardCell>()?.gameObject.activeInHierarchy == true || TibProxy.gameState.Local.Garrison != null));
            return game;
        }

        internal static Ship Other() {
            // Returns null while no other ship is in the sector; with several, the first non-own
            // ship in Local.Values is taken.
            return TibProxy.gameState.Local.Values.OfType<Ship>().FirstOrDefault(s => s != TibProxy.gameState.MyShip);
        }

        /// <summary>
        /// Sends the press and then the release, as a real tap would, so handlers that act on
        /// either edge both fire.
        /// </summary>
        private static void Tap(Game game, string button) {
            game.Run($"call SBUIButton[{button}].OnPress true");
            game.Run($"call SBUIButton[{button}].OnPress false");
        }

        /// <summary>
        /// Read live on every access, so it can be polled inside Until conditions.
        /// </summary>
        private static int credits {
            get { return TibProxy.gameState.Bank.Credits; }
        }

        [Fact]
        public void ResourceMarketBuysAndSellsWithinCargoSpace() {
            using (var game = AtEarth()) {
                game.Run("call StarPortUnitCardCell.OnPress true");
                game.Run("call StarPortUnitCardCell.OnPress false");
                Tap(game, "buyMaxOrganics");
                // Buying the maximum of 50 organics costs 500 of the 1000 starting credits, which
                // puts the unit buy price at 10.
                game.Until(() => TibProxy.gameState.MyShip.Organics == 50 && credits == 500);
                Assert.Equal(500, credits);
                var shown = game.Run("show");
                Assert.Contains("StarportDialog/title: \"StarPort Resource Market\"", shown);
                // Metals 50 and organics 50 fill the hold of 100: nothing more can be bought.
                Assert.DoesNotContain("resourceMarketView/buyMaxGas", shown);
                // The sell price is 5 per organic: 50 sell for 250, taking credits from 500 to
                // 750.
                Assert.Contains("resourceMarketView/sellAllOrganics/costLabel: \"+$250\"", shown);
                Tap(game, "sellAllNonMetals");
                game.Until(() => TibProxy.gameState.MyShip.Organics == 0 && credits == 750);
                Assert.Equal(750, credits);
                Assert.Equal(50, TibProxy.gameState.MyShip.Metals);
                // With two organics aboard the half button stands for both, and sells both.
                Tap(game, "buySingleOrganic");
                game.Until(() => TibProxy.gameState.MyShip.Organics == 1);
                Tap(game, "buySingleOrganic");
                game.Until(() => TibProxy.gameState.MyShip.Organics == 2);
                Assert.Contains("resourceMarketView/sellHalfOrganics/quantityLabel: \"-2\"", game.Run("show"));
                Tap(game, "sellHalfOrganics");
                // Two single buys cost 20 (750 to 730), and selling both at 5 each returns 10,
                // giving 740.
                game.Until(() => credits == 740);
                Assert.Equal(0, TibProxy.gameState.MyShip.Organics);
                // Leaving the starport's sector closes its market.
                game.scenes.server.MoveTo("pilot", Earth + 1, Earth);
                // Waits on the dialog going inactive, because the server move alone gives no
                // synchronous signal.
                game.Until(() => !Game.Find<StarportDialog>().gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void ItemMarketSellsAnItemForBlackDollars() {
            using (var game = AtEarth()) {
                game.Run("call StarPortUnitCardCell.OnPress true");
                game.Run("call StarPortUnitCardCell.OnPress false");
                Tap(game, "itemMarketTab");
                game.Frames(2);
                // A 4 BD price against the expected 21 afterwards means the account starts with 25
                // black dollars; the inventory grows from seven items to eight.
                Assert.Contains("ItemCell3/actualBlackDollarValue: \"4 BD\"", game.Run("show"));
                game.Run("call MarketEquipmentItemCell[ItemCell3].BuyWithBlackDollars");
                game.Until(() => TibProxy.gameState.MyShip.Inventory.Count == 8 && TibProxy.gameState.Bank.BlackDollars == 21);
                Assert.Equal("Rare Drill", TibProxy.gameState.MyShip.Inventory.Last().LongName);
                Assert.Equal(21, TibProxy.gameState.Bank.BlackDollars);
            }
        }

        [Fact]
        public void StarportRepairMendsTheHullForCredits() {
            using (var game = AtEarth()) {
                // Attacks the first NPC in the sector only until the hull drops, then
                // DoAttack(null) stops attacking so the damage is fixed before it is measured.
                var pirate = TibProxy.gameState.Local.Values.OfType<Npc>().First();
                TibProxy.gameState.DoAttack(pirate);
                game.Until(() => TibProxy.gameState.MyShip.Hull < 100);
                TibProxy.gameState.DoAttack(null);
                game.Run("call StarPortUnitCardCell.OnPress true");
                game.Run("call StarPortUnitCardCell.OnPress false");
                // The damage is read after the dialog opens and before the repair. The final
                // assert expects one credit per hull point, e.g. 7 lost points leave 993.
                var lost = 100 - TibProxy.gameState.MyShip.Hull;
                Tap(game, "repair");
                game.Until(() => TibProxy.gameState.MyShip.Hull == 100);
                Assert.Equal(1000 - lost, credits);
                Tap(game, "close");
                Assert.False(Game.Find<StarportDialog>().gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void TransferGivesTenMetalsToTheOtherShip() {
            using (var game = AtEarth())
            using (Bob(game)) {
                DialogManager.ShowDialog<TransferResourcesDialog>(Other());
                game.Frames(2);
                Tap(game, "metalsTen");
                Tap(game, "acceptTransfer");
                // Both ships start with 50 metals, so ten moved gives 60 on bob's side and 40 on
                // ours.
                game.Until(() => Other().Metals == 60);
                Assert.Equal(40, TibProxy.gameState.MyShip.Metals);
            }
        }

        [Fact]
        public void JettisonDropsCargoIntoTheSector() {
            using (var game = AtEarth()) {
                DialogManager.ShowDialog<JettisonResourcesDialog>();
                game.Frames(2);
                Tap(game, "metalsHalf");
                Tap(game, "acceptJettison");
                // Half of 50 is 25: the ship keeps 25 and a cargo entity of 25 metals appears
                // among the sector's entities.
                game.Until(() => TibProxy.gameState.MyShip.Metals == 25);
                Assert.Contains(TibProxy.gameState.Local.Values.OfType<CargoResource>(), c => c.Resource == ResourceType.Metals && c.Count == 25 && c.ID > 18);
            }
        }

        [Fact]
        public void TradeCompletesOnBothAcceptsAnEditIsAProposalAndCancelCloses() {
            using (var game = AtEarth())
            using (var bob = Bob(game)) {
                // The IDs are kept as strings because the trade lines below are built field by
                // field and joined with tabs.
                var me = TibProxy.gameState.MyPlayer.ID.ToString();
                var him = Other().Player.ID.ToString();
                DialogManager.ShowDialog<TradeDialog>(Other().Player);
                game.Run("set TradeDialog.creditsInput.value 100");
                game.Run("call TradeDialog.OnMyOfferedCreditsSubmit");
                // The item comes from the popup: a tap on its card selects it.
                Tap(game, "selectItem");
                game.Frames(3);
                game.Run("call SBUITab[ItemSelectCard004].OnPress true");
                game.Run("call SBUITab[ItemSelectCard004].OnPress false");
                var item = DialogManager.GetDialog<ItemSelectPopup>().context.selectedItem;
                Assert.NotNull(item);
                Tap(game, "acceptItem");
                // The label's brackets and first seven characters are stripped before the check
                // that the remaining text starts with the item's long name.
                Assert.StartsWith(item.LongName, Game.Find<TradeDialog>().myOfferCard.itemLabel.text.Replace("[", "").Substring(7));
                Tap(game, "acceptTrade");
                var offer = new[] { "TRADE", "1", me, "100", "0", item.Code, him, "0", "0", "" };
                // bob.Got waits until our client has sent exactly this tab-joined line. Bob then
                // echoes the same line back, which completes the trade: 100 credits leave (1000 to
                // 900) and the item leaves the inventory.
                game.Until(() => bob.Got(string.Join("\t", offer)));
                bob.Send(offer);
                game.Until(() => credits == 900);
                Assert.DoesNotContain(item, TibProxy.gameState.MyShip.Inventory);

                // Bob proposes; an edited answer goes back as a new proposal, not as an accept.
                bob.Send("TRADE", "0", him, "0", "0", "", me, "10", "0", "");
                game.Until(() => Game.Find<TradeDialog>().gameObject.activeInHierarchy);
                // The asked-for 10 credits show on our own offer card, so editing it below changes
                // our side of the proposal.
                Assert.Equal("$10 Credits", Game.Find<TradeDialog>().myOfferCard.creditsLabel.text);
                game.Run("set TradeDialog.creditsInput.value 50");
                game.Run("call TradeDialog.OnMyOfferedCreditsSubmit");
                Tap(game, "acceptTrade");
                // The reply keeps bob's ordering but carries the edited 50. Since bob never echoes
                // it back, nothing completes and credits stay at 900.
                game.Until(() => bob.Got(string.Join("\t", "TRADE", "1", him, "0", "0", "", me, "50", "0", "")));
                Assert.Equal(900, credits);

                bob.Send("TRADECANCEL", me);
                // Both the popup text and the closed dialog are awaited, because the cancel line
                // drives both changes.
                game.Until(() => Game.popup.messageText.text == "bob cancelled the trade." && !Game.Find<TradeDialog>().gameObject.activeInHierarchy);
                Assert.False(Game.Find<TradeDialog>().gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void FactoryBuysAShipAndSwitchesToIt() {
            using (var game = AtEarth()) {
                TibProxy.gameState.ShowEntityDetail(TibProxy.gameState.Local.Planet);
                game.Frames(2);
                // Sets the second factory card's toggle directly rather than tapping it, selecting
                // the ship whose details are then checked in the shown text.
                Game.Find<PlanetShipListingView>().GetComponentsInChildren<ShipFactoryShipCard>()[1].toggle.value = true;
                game.Frames(1);
                var shown = game.Run("show");
                Assert.Contains("PlanetDialog/subtitle: \"Nebula\"", shown);
                Assert.Contains("shipFactoryView/creditValueLabel: \"$1,000\"", shown);
                Assert.Contains("shipFactoryView/rewardPointValueLabel: \"N/A\"", shown);
                Tap(game, "buyWithCredits");
                // Waits on the owned-class flag in Ships. The Nebula costs exactly the 1000
                // starting credits, leaving 0.
                game.Until(() => TibProxy.gameState.Ships[ShipClass.NEBULA]);
                Assert.Equal(0, credits);
                // One frame lets the view refresh after the purchase before useShip is tapped.
                game.Frames(1);
                Tap(game, "useShip");
                game.Until(() => TibProxy.gameState.MyShip.Class == ShipClass.NEBULA);
            }
        }

        [Fact]
        public void TerraformingDonationAdvancesThePlanet() {
            using (var game = AtEarth(Earth + 1)) {
                TibProxy.gameState.ShowEntityDetail(TibProxy.gameState.Local.Planet);
                game.Frames(1);
                Tap(game, "showTerraformingView");
                game.Frames(1);
                Assert.Contains("terraformingView/nextUnlockLabel: \"RECON\"", game.Run("show"));
                // The donation takes all 50 metals, and the planet's progress label then reads
                // 0.25.
                Tap(game, "Metals");
                game.Until(() => TibProxy.gameState.Local.Planet.Progress > 0);
                game.Frames(1);
                Assert.Contains("terraformingView/researchProgressLabel: \"0.25\"", game.Run("show"));
                Assert.Equal(0, TibProxy.gameState.MyShip.Metals);
            }
        }

        [Fact]
        public void GarrisonResearchesATechnologyAndBanksAnItem() {
            using (var game = AtEarth(Earth + 1)) {
                var garrison = TibProxy.gameState.Local.Garrison;
                TibProxy.gameState.ShowEntityDetail(garrison);
                game.Frames(2);
                var shown = game.Run("show");
                Assert.Contains("technologyView/titleLabel: \"Earth Guard's GARRISON RANK II\"", shown);
                // The garrison rank shown offers two research points; researching Shielding uses
                // one of them.
                Assert.Contains("technologyView/researchPointsLabel: \"0 / 2 Points Used\"", shown);
                game.Run("call GarrisonTechCard.OnClick");
                game.Until(() => garrison.Tech[TechnologyType.Shielding]);
                game.Frames(1);
                Assert.Contains("technologyView/researchPointsLabel: \"1 / 2 Points Used\"", game.Run("show"));

                // Switching to itemsTab and then shipTab lists the ship's own items. The test
                // expects ItemCell7 to hold the seventh, last item, whose code it compares after
                // banking.
                Tap(game, "itemsTab");
                Tap(game, "shipTab");
                game.Frames(2);
                var item = TibProxy.gameState.MyShip.Inventory.Last();
                game.Run("call GarrisonEquipmentItemCell[ItemCell7].ItemToGarrisonBank");
                game.Until(() => garrison.Inventory.Count == 1);
                Assert.Equal(item.Code, garrison.Inventory[0].Code);
                // Banking moves the item out of the ship, taking the inventory from seven items to
                // six.
                Assert.Equal(6, TibProxy.gameState.MyShip.Inventory.Count);
            }
        }
    }
}
