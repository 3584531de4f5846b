using System;
using System.IO;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// BlackDollars: real-money purchases (always declined), the web store, spending BlackDollars
    /// on the server, distribution gating and the Steam panel.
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
    }
}
