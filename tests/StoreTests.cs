using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// BlackDollars: real-money purchases (always declined), the web store, spending BlackDollars
    /// on the server, distribution gating and the Steam panel; the corp and alliance roster.
    /// </summary>
    public class StoreTests {
        private static Game LoggedIn(string name, Action<Game> atLogin = null) {
            var game = new Game().AtLogin();
            if (atLogin != null) {
                atLogin(game);
            }
            game.CreateAccount(name, "secret", "secret");
            game.Until(() => game.inMainScene && TibProxy.gameState.Buyables != null);
            return game;
        }

        [Fact]
        public void BuyingBlackDollarsWithRealMoneyIsDeclinedAndCreditsNothing() {
            using (var game = LoggedIn("buyer")) {
                var before = TibProxy.gameState.Bank.BlackDollars;
                game.Run("call BlackDollarPurchasesDialog.Show");
                game.Run("call BlackDollarPurchasesDialog.PurchaseTenBlackDollars");

                Assert.True(Game.popup.isVisible);
                Assert.Contains("Purchase of 10 BlackDollars failed: PaymentDeclined", game.Run("show"));
                game.Frames(20);
                Assert.Equal(before, TibProxy.gameState.Bank.BlackDollars);
                game.Run("call PopupMessageDialog.closeButton.OnClick");
                game.Run("call BlackDollarPopupDialog.ShowOnTop");
                game.Run("call BlackDollarPopupDialog.PurchaseFiveHundredBlackDollars");
                Assert.False(DialogManager.GetDialog<BlackDollarPopupDialog>().isVisible);
                Assert.Contains("Purchase of 500 BlackDollars failed: PaymentDeclined", game.Run("show"));
                game.Frames(20);
                Assert.Equal(before, TibProxy.gameState.Bank.BlackDollars);
                var orders = File.ReadAllText(Path.Combine(game.dataPath, InAppPurchaseManager.PendingOrdersFileName));
                Assert.Contains("<orders />", orders);
            }
        }

        [Fact]
        public void WebStoreOpensWithThePlayersNameAndThePopupClosesToItsDepth() {
            using (var game = LoggedIn("webby")) {
                var output = new StringWriter();
                var console = Console.Out;
                Console.SetOut(output);
                try {
                    game.Run("call BlackDollarPurchasesDialog.OpenBlackDollarPurchasePage");
                }
                finally {
                    Console.SetOut(console);
                }
                Assert.Contains("OpenURL: https://store.example/purchase/tib/blackdollars.php?playername=webby&mobile=1", output.ToString());

                var popup = DialogManager.GetDialog<BlackDollarPopupDialog>();
                var depth = popup.panelDepth;
                popup.ShowOnTop();
                popup.messageText.text = "Not enough BlackDollars";
                Assert.NotEqual(depth, popup.panelDepth);
                game.Run("call BlackDollarPopupDialog.OnCloseClicked");
                Assert.False(popup.isVisible);
                Assert.Equal(depth, popup.panelDepth);
                Assert.Equal("Buy BlackDollars", popup.messageText.text);
            }
        }

        [Fact]
        public void BoostsAreBoughtWithBlackDollarsSuspendedAndRefusedWithoutFunds() {
            using (var game = LoggedIn("booster")) {
                var state = TibProxy.gameState;
                Assert.Equal(25, state.Bank.BlackDollars);
                game.Run("call BlackDollarPurchasesDialog.Show");
                game.Run("call BlackDollarItemCard[HyperDrive].purchaseButton.OnPress true");
                game.Run("call BlackDollarItemCard[HyperDrive].purchaseButton.OnPress false");
                game.Until(() => state.Buyables.HyperDrive == 1);
                Assert.Equal(25 - PurchaseItem.HyperDrive.Cost, state.Bank.BlackDollars);
                Assert.Contains("HyperDrive/itemName: \"HyperDrive (1)\"", game.Run("show"));
                Assert.Contains("HyperDrive/isActiveLabel: \"ON\"", game.Run("show"));

                game.Run("call BlackDollarItemCard[HyperDrive].activateButton.OnPress true");
                game.Run("call BlackDollarItemCard[HyperDrive].activateButton.OnPress false");
                game.Until(() => state.Buyables.SuspendHyperDrive);
                Assert.Contains("HyperDrive/isActiveLabel: \"OFF\"", game.Run("show"));

                game.Run("call BlackDollarItemCard[RaiseBankCap].purchaseButton.OnPress true");
                game.Run("call BlackDollarItemCard[RaiseBankCap].purchaseButton.OnPress false");
                game.Until(() => Game.popup.isVisible);
                Assert.Equal("You need 20 BlackDollars; you have 15.", Game.popup.messageText.text);
                Assert.Equal(15, state.Bank.BlackDollars);
                Assert.Equal(20, state.Buyables.BankCap);
            }
        }

        [Fact]
        public void TheSteamPanelShowsOnlyForTheSteamDistribution() {
            using (var game = LoggedIn("droid")) {
                Assert.False(Game.Find<SteamMicroTxnUi>().gameObject.activeSelf);
            }
            using (var game = LoggedIn("valve", g => g.Run("set TibProxy.distribution Steam"))) {
                Assert.True(Game.Find<SteamMicroTxnUi>().gameObject.activeSelf);
            }
        }

        [Fact]
        public void TheSteamPanelKeepsItsEndpointReadOnlyAndSendsNothing() {
            using (var game = LoggedIn("steamer", g => g.Run("set TibProxy.distribution Steam"))) {
                var panel = Game.Find<SteamMicroTxnUi>();
                Assert.True(panel.endpointInput.readOnly);
                var bank = TibProxy.gameState.Bank.LastChangeFlagID;
                panel.productIdInput.text = "blackdollars_10";
                game.Run("call SteamMicroTxnUi.OnStartTxn");
                game.Frames(20);
                Assert.Equal(bank, TibProxy.gameState.Bank.LastChangeFlagID);
                Assert.False(Game.popup.isVisible);
            }
        }

        /// <summary>
        /// A second player speaking the protocol straight to the server.
        /// </summary>
        private static StreamWriter Player(Game game, string name, params string[] chat) {
            var client = new TcpClient("127.0.0.1", game.scenes.server.Port);
            var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            writer.WriteLine("CREATE\t0\t" + name + "\tpw\t0\t1.0.0");
            var reader = new StreamReader(client.GetStream());
            foreach (var line in chat) {
                writer.WriteLine("CHAT\tCorp\t" + line);
                while (!reader.ReadLine().StartsWith("CORP")) {
                }
            }
            return writer;
        }

        /// <summary>
        /// Cell texts; a corp or alliance heading keeps its first text (its label shows the name).
        /// </summary>
        private static string[] Roster(PlayerDirectoryIndex index) {
            return index.values.Select(i => i.isHeading ? i.text : i.player.Name).ToArray();
        }

        [Fact]
        public void TheCorpRosterListsItsOnlineMembersByRankAndTheAllianceItsCorps() {
            using (var game = new Game().AtLogin()) {
                var bo = Player(game, "bo", ":corp Vanguard");
                Player(game, "cy", ":corp Vanguard").Dispose();
                game.Until(() => !game.scenes.server.IsOnline("cy"));
                game.CreateAccount("ann", "secret", "secret");
                game.Until(() => game.inMainScene);
                var state = TibProxy.gameState;
                state.DoChat(":corp Vanguard", ChatType.Corp);
                game.Until(() => state.MyPlayer.MyCorporation != null && state.Players.Values.Any(p => p.Name == "bo"));

                var heading = new GameObject("heading").transform;
                var corp = new CorpDirectoryIndex(heading);
                var alliance = new AllianceDirectoryIndex(heading);
                // As the directory does when it opens: every online player, afresh.
                Action open = () => {
                    corp.Clear();
                    foreach (var p in state.Players.Values.Where(p => p.Online)) {
                        corp.Add(new PlayerDirectoryCellInfo(heading, p));
                    }
                    game.Frames(1);
                };
                open();
                Assert.Equal(new[] { "- MODERATORS -", "- FRIENDS -", "> NO CORP <", "- LEADERS -", "bo", "- RECRUITS -", "ann" }, Roster(corp));
                Assert.Equal(new[] { "- MODERATORS -", "- FRIENDS -" }, Roster(alliance));

                state.DoChat(":alliance Union", ChatType.Corp);
                game.Until(() => Game.popup.isVisible);
                Assert.Equal("Only a corporation's leader can join an alliance.", Game.popup.messageText.text);
                bo.WriteLine("CHAT\tCorp\t:alliance Union");
                game.Until(() => state.MyPlayer.MyAlliance != null);
                open();
                Assert.Equal(new[] { "- MODERATORS -", "- FRIENDS -", "> NO ALLIANCE <", "> NO CORP <", "- LEADERS -", "bo", "- RECRUITS -", "ann" }, Roster(alliance));
                Assert.True(state.MyPlayer.MyCorporation.IsAllianceLeader);
                bo.Dispose();
                corp.Clear();
            }
        }
    }
}
