/*
 * xUnit tests of the BlackDollar store and of the corp roster, each run in a Game that LoggedIn
 * has taken through account creation into the main scene. The hook that LoggedIn takes runs while
 * the game is still at login, which lets a test set the distribution before the account exists.
 * Printed captures console output around an action, and the tests read opened links from it.
 * Player speaks the tab-separated protocol to the test server over TCP as a second client. Tap,
 * Say and Directory press buttons, send chat lines and read the player directory's rows for the
 * roster test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.RegularExpressions;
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
        /// <summary>
        /// The hook, when given, runs before the account is created, so anything it sets is already
        /// in place when the main scene loads.
        /// </summary>
        private static Game LoggedIn(string name, Action<Game> atLogin = null) {
            var game = new Game().AtLogin();
            if (atLogin != null) {
                atLogin(game);
            }
            game.CreateAccount(name, "secret", "secret");
            // Waiting for Buyables as well means purchase tests can read the bought counts right
            // away.
            game.Until(() => game.inMainScene && TibProxy.gameState.Buyables != null);
            return game;
        }

        /// <summary>
        /// What the action prints to standard output (the engine stand-in prints opened links).
        /// </summary>
        private static string Printed(Action action) {
            var output = new StringWriter();
            var console = Console.Out;
            // Console.Out is redirected only while the action runs, and the finally block restores
            // it even when the action throws.
            Console.SetOut(output);
            try {
                action();
            }
            finally {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        [Fact]
        public void BuyingBlackDollarsWithRealMoneyIsDeclinedAndCreditsNothing() {
            using (var game = LoggedIn("buyer")) {
                // The balance before the attempt is the baseline that both declined purchases are
                // checked against.
                var before = TibProxy.gameState.Bank.BlackDollars;
                game.Run("call mainGameWindow.ShowBlackDollarPurchaseDialog");
                game.Run("call BlackDollarPurchasesDialog.PurchaseTenBlackDollars");

                Assert.True(Game.popup.isVisible);
                Assert.Contains("Purchase of 10 BlackDollars failed: PaymentDeclined", game.Run("show"));
                // Twenty frames pass before the balance is compared, so a late credit would also
                // be caught.
                game.Frames(20);
                Assert.Equal(before, TibProxy.gameState.Bank.BlackDollars);
                game.Run("call PopupMessageDialog.closeButton.OnClick");
                game.Run("call BlackDollarPopupDialog.ShowOnTop");
                game.Run("call BlackDollarPopupDialog.PurchaseFiveHundredBlackDollars");
                // Starting the 500 purchase hides the popup dialog before the decline is shown.
                Assert.False(DialogManager.GetDialog<BlackDollarPopupDialog>().isVisible);
                Assert.Contains("Purchase of 500 BlackDollars failed: PaymentDeclined", game.Run("show"));
                game.Frames(20);
                Assert.Equal(before, TibProxy.gameState.Bank.BlackDollars);
                // An empty orders element in the pending file means no declined order was kept for
                // a retry.
                var orders = File.ReadAllText(Path.Combine(game.dataPath, InAppPurchaseManager.PendingOrdersFileName));
                Assert.Contains("<orders />", orders);
            }
        }

        [Fact]
        public void WebStoreOpensWithThePlayersNameAndThePopupClosesToItsDepth() {
            using (var game = LoggedIn("webby")) {
                game.Run("call mainGameWindow.ShowBlackDollarPurchaseDialog");
                var printed = Printed(() => game.Run("call BlackDollarPurchasesDialog.OpenBlackDollarPurchasePage"));
                // The link carries the logged-in player's name in its query string.
                Assert.Contains("OpenURL: https://store.example/purchase/tib/blackdollars.php?playername=webby&mobile=1", printed);

                var popup = DialogManager.GetDialog<BlackDollarPopupDialog>();
                // ShowOnTop raises the panel depth, and closing brings the depth back to this
                // saved value.
                var depth = popup.panelDepth;
                popup.ShowOnTop();
                popup.messageText.text = "Not enough BlackDollars";
                Assert.NotEqual(depth, popup.panelDepth);
                game.Run("call BlackDollarPopupDialog.OnCloseClicked");
                Assert.False(popup.isVisible);
                Assert.Equal(depth, popup.panelDepth);
                // Closing also resets the message to its default text, so the text set before the
                // close does not remain.
                Assert.Equal("Buy BlackDollars", popup.messageText.text);
            }
        }

        [Fact]
        public void BoostsAreBoughtWithBlackDollarsSuspendedAndRefusedWithoutFunds() {
            using (var game = LoggedIn("booster")) {
                var state = TibProxy.gameState;
                // A new account starts with 25 BlackDollars, and the amounts below follow from
                // that.
                Assert.Equal(25, state.Bank.BlackDollars);
                game.Run("call mainGameWindow.ShowBlackDollarPurchaseDialog");
                game.Run("call BlackDollarItemCard[HyperDrive].purchaseButton.OnPress true");
                game.Run("call BlackDollarItemCard[HyperDrive].purchaseButton.OnPress false");
                game.Until(() => state.Buyables.HyperDrive == 1);
                // The balance drops by exactly the HyperDrive cost, and the card shows a count of
                // 1 and ON.
                Assert.Equal(25 - PurchaseItem.HyperDrive.Cost, state.Bank.BlackDollars);
                Assert.Contains("HyperDrive/itemName: \"HyperDrive (1)\"", game.Run("show"));
                Assert.Contains("HyperDrive/isActiveLabel: \"ON\"", game.Run("show"));

                // Pressing activate toggles SuspendHyperDrive on the server, and the label turns
                // to OFF.
                game.Run("call BlackDollarItemCard[HyperDrive].activateButton.OnPress true");
                game.Run("call BlackDollarItemCard[HyperDrive].activateButton.OnPress false");
                game.Until(() => state.Buyables.SuspendHyperDrive);
                Assert.Contains("HyperDrive/isActiveLabel: \"OFF\"", game.Run("show"));

                game.Run("call BlackDollarItemCard[RaiseBankCap].purchaseButton.OnPress true");
                game.Run("call BlackDollarItemCard[RaiseBankCap].purchaseButton.OnPress false");
                game.Until(() => Game.popup.isVisible);
                // The balance is 15 after the HyperDrive, so its cost is 25 minus 15, which is 10;
                // RaiseBankCap costs 20, so it is refused with the shortfall stated.
                Assert.Equal("You need 20 BlackDollars; you have 15.", Game.popup.messageText.text);
                Assert.Equal(15, state.Bank.BlackDollars);
                // The refused purchase leaves both the balance and the bank cap unchanged.
                Assert.Equal(20, state.Buyables.BankCap);
            }
        }

        [Fact]
        public void ABoughtFighterEntersTheSectorAsTheBuyersCard() {
            using (var game = LoggedIn("carrier")) {
                game.Run("call mainGameWindow.ShowBlackDollarPurchaseDialog");
                game.Run("call BlackDollarItemCard[Fighter].purchaseButton.OnPress true");
                game.Run("call BlackDollarItemCard[Fighter].purchaseButton.OnPress false");
                game.Until(() => game.Run("show").Contains("/FighterCard"));
                // The fighter card's title line ends with the buyer's name, which marks the unit
                // as the buyer's own.
                Assert.Contains(game.Run("show").Split('\n'), l => l.Contains("/FighterCard") && l.Contains("/titleLabel") && l.EndsWith(": \"carrier\""));

                // The new player's Earth-jump question keeps the keys from the map until it is answered.
                var question = DialogManager.GetDialog<AcceptDeclineDialog>();
                // The second argument gives this wait a longer limit, since the question appears
                // some time after login.
                game.Until(() => question.isVisible, 20000);
                game.Run("call AcceptDeclineDialog.declineButton.OnPress true");
                game.Run("call AcceptDeclineDialog.declineButton.OnPress false");
                // Declining keeps the player in place, and a popup confirms it.
                game.Until(() => Game.popup.isVisible && Game.popup.messageText.text.StartsWith("You stay in sector"));
                // In the rift a bought unit enters the rift sector (a press on the event log closes the dialogs first).
                game.Run("call UIEventTrigger[touch].OnPress true");
                game.Run("call UIEventTrigger[touch].OnPress false");
                // A jump delay of zero makes the rift jump finish at once.
                game.scenes.server.JumpMS = 0;
                game.Run("call Input.SetAxis \"Rift Jump\" 1");
                // The frame between setting the axis to 1 and back to 0 lets the input be read as
                // a press.
                game.Frames(1);
                game.Run("call Input.SetAxis \"Rift Jump\" 0");
                // The first fighter stays in the old sector, so no card is shown until a second
                // one is bought in the rift.
                game.Until(() => TibProxy.gameState.MyLoc.Rift && !game.Run("show").Contains("/FighterCard"));
                game.Run("call mainGameWindow.ShowBlackDollarPurchaseDialog");
                game.Run("call BlackDollarItemCard[Fighter].purchaseButton.OnPress true");
                game.Run("call BlackDollarItemCard[Fighter].purchaseButton.OnPress false");
                game.Until(() => game.Run("show").Contains("/FighterCard"));
            }
        }

        [Fact]
        public void TheDistributionPicksTheSteamPanelAndTheSystemMenusStore() {
            using (var game = LoggedIn("droid")) {
                // Under the default distribution the Steam panel is hidden, and the system menu's
                // store opens the BlackDollar popup.
                Assert.False(Game.Find<SteamMicroTxnUi>().gameObject.activeSelf);
                game.Run("call mainGameWindow.ShowSystemDialog");
                game.Run("call SystemDialog.BuyBlackDollars");
                Assert.True(DialogManager.GetDialog<BlackDollarPopupDialog>().isVisible);
                Assert.Equal("Purchase BlackDollars", DialogManager.GetDialog<BlackDollarPopupDialog>().messageText.text);
            }
            // The distribution is set to Steam at login, before the account exists, so the main
            // scene is built with the Steam panel shown.
            using (var game = LoggedIn("valve", g => g.Run("set TibProxy.distribution Steam"))) {
                Assert.True(Game.Find<SteamMicroTxnUi>().gameObject.activeSelf);
                game.Run("call mainGameWindow.ShowSystemDialog");
                // Under Steam the system menu opens the web store with the player's name and does
                // not show the popup.
                Assert.Contains("playername=valve&mobile=1", Printed(() => game.Run("call SystemDialog.BuyBlackDollars")));
                Assert.False(DialogManager.GetDialog<BlackDollarPopupDialog>().isVisible);
            }
        }

        [Fact]
        public void TheSteamPanelKeepsItsEndpointReadOnlyAndSendsNothing() {
            using (var game = LoggedIn("steamer", g => g.Run("set TibProxy.distribution Steam"))) {
                var panel = Game.Find<SteamMicroTxnUi>();
                Assert.True(panel.endpointInput.readOnly);
                // LastChangeFlagID stays the same over twenty frames, which shows the transaction
                // changed nothing in the bank.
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
            // Creating the account is the first line sent, with tab-separated fields and the same
            // version string that the login screen shows.
            writer.WriteLine("CREATE\t0\t" + name + "\tpw\t0\t1.0.0");
            var reader = new StreamReader(client.GetStream());
            foreach (var line in chat) {
                // Each line is sent as corp chat, and the loop reads and drops server lines until
                // one starts with CORP, so the next line is sent only after the server answered
                // this one.
                writer.WriteLine("CHAT\tCorp\t" + line);
                while (!reader.ReadLine().StartsWith("CORP")) {
                }
            }
            // The caller owns the returned writer, and disposing it drops this player's
            // connection.
            return writer;
        }

        private static void Tap(Game game, string button) {
            game.Run("call SBUIButton[" + button + "].OnPress true");
            game.Run("call SBUIButton[" + button + "].OnPress false");
            // The five frames let the UI act on the press before the next step reads it.
            game.Frames(5);
        }

        private static void Say(Game game, string line) {
            game.Run("set ChatDialog.chatInput.value " + line);
            game.Run("call ChatDialog.chatInput.Submit");
        }

        /// <summary>
        /// The directory's rows as shown, top first, without markup.
        /// </summary>
        private static string[] Directory(Game game) {
            // Only active cells are kept, ordered by y from the highest down, and the regex strips
            // every bracketed tag, so "[b]ann[-]" becomes "ann".
            return UnityEngine.Object.FindObjectsOfType<PlayerDirectoryEntryCell>().Where(c => c.gameObject.activeInHierarchy)
                .OrderByDescending(c => c.transform.localPosition.y)
                .Select(c => Regex.Replace(c.label.text, @"\[[^\]]*\]", "")).ToArray();
        }

        [Fact]
        public void TheCorpRosterListsItsOnlineMembersByRankAndTheAllianceItsCorps() {
            using (var game = new Game().AtLogin()) {
                // bo stays connected and joins Vanguard by a chat command.
                var bo = Player(game, "bo", ":corp Vanguard");
                // cy joins too but disconnects at once, and the wait makes sure the server has
                // seen cy go offline, so only online members bo and ann are listed.
                Player(game, "cy", ":corp Vanguard").Dispose();
                game.Until(() => !game.scenes.server.IsOnline("cy"));
                game.CreateAccount("ann", "secret", "secret");
                game.Until(() => game.inMainScene);
                var state = TibProxy.gameState;
                Tap(game, "ChatButton");
                // ann joins the same corp from the client, and the wait below also needs bo known
                // to the client.
                Say(game, ":corp Vanguard");
                game.Until(() => state.MyPlayer.MyCorporation != null && state.Players.Values.Any(p => p.Name == "bo"));
                Tap(game, "CorpTab");
                // bo is listed under the leaders and ann, who joined later, under the recruits.
                Assert.Equal(new[] { "- MODERATORS -", "- FRIENDS -", "Vanguard", "- LEADERS -", "bo", "- RECRUITS -", "ann" }, Directory(game));
                Tap(game, "AllianceTab");
                Assert.Equal(new[] { "- MODERATORS -", "- FRIENDS -", "> NO ALLIANCE <" }, Directory(game));

                Say(game, ":alliance Union");
                game.Until(() => Game.popup.isVisible);
                // ann is not the leader, so the alliance command is refused with a popup.
                Assert.Equal("Only a corporation's leader can join an alliance.", Game.popup.messageText.text);
                // bo, as leader, sends the same command over the raw connection, and the alliance
                // then reaches ann's client.
                bo.WriteLine("CHAT\tCorp\t:alliance Union");
                game.Until(() => state.MyPlayer.MyAlliance != null);
                // The directory lists afresh when it opens again.
                Tap(game, "Background");
                Tap(game, "ChatButton");
                Tap(game, "AllianceTab");
                Assert.Equal(new[] { "- MODERATORS -", "- FRIENDS -", "- ALLIANCE -", "Vanguard", "- LEADERS -", "bo", "- RECRUITS -", "ann" }, Directory(game));
                // Vanguard leads Union, being the corp that formed it.
                Assert.True(state.MyPlayer.MyCorporation.IsAllianceLeader);
                bo.Dispose();
            }
        }
    }
}
