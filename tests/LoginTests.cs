/*
 * Starts a fresh game at the login scene for each test, drives the login and create-account
 * windows through the command runner, and checks the game state, the account manager, the active
 * scene and the dialogs. Server-side events such as moves, kicks, popups and questions are raised
 * by calling game.scenes.server directly, and Until waits for the client's reaction. Two tests
 * give the game a unique temporary directory and delete it in finally. One holds web files the
 * login scene reads; the other holds saved characters that a second Game over the same directory
 * must list again.
 */
using System.IO;
using System.Linq;
using Start;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.Login;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.UI;
using Xunit;

namespace Tests {
    /// <summary>
    /// Logging in, creating an account and logging out, through the game state and the server
    /// stand-in on loopback.
    /// </summary>
    public class LoginTests {
        [Fact]
        public void CreatedAccountLogsInToTheMainScene() {
            using (var game = new Game().AtLogin()) {
                // The hardcore toggle is set before the form is sent, so the account is stored as
                // hardcore; the trailing 1 picks server 1.
                game.Run("set CreateAccountWindow.hardcoreToggle.value true");
                game.CreateAccount("pilot", "secret", "secret", 1);
                game.Until(() => game.inMainScene);

                var state = TibProxy.gameState;
                Assert.Equal("pilot", state.MyPlayer.Name);
                Assert.NotNull(state.MyShip);
                Assert.Same(state.MyLoc, state.MyPlayer.Location);
                Assert.Equal(1, TibProxy.Instance.serverId);
                Assert.True(TibProxy.accountManager.GetAccount("pilot").Hardcore);
                // The sector label is one-based with two digits, so a location of X 4, Y 9 reads
                // [05/10].
                Assert.Contains($"CurrentSector: \"[FFFFFF][{state.MyLoc.X + 1:00}/{state.MyLoc.Y + 1:00}]\"", game.Run("show"));
            }
        }

        [Fact]
        public void CreateAccountRefusesUnmatchedPasswordsAndATakenName() {
            using (var game = new Game().AtLogin()) {
                game.CreateAccount("pilot", "secret", "other");
                // Mismatched passwords stop at the client: a popup, the second password field
                // cleared, and no game state created.
                Assert.Equal("Password fields required and must match", Game.popup.messageText.text);
                Assert.Equal("", Game.Find<CreateAccountWindow>().passwordInput2.value);
                Assert.Null(TibProxy.gameState);

                game.Run("call PopupMessageDialog.closeButton.OnClick");
                game.CreateAccount("pilot", "secret", "secret");
                game.Until(() => game.inMainScene);
                game.Run("call TibProxyDisconnect.Disconnect");
                // Disconnecting and returning to the login scene frees the form for the next
                // attempt on the same server.
                game.AtLogin();

                // The upper-case name is refused, so the server compares account names without
                // regard to case.
                game.CreateAccount("PILOT", "secret", "secret");
                game.Until(() => Game.popup.isVisible);
                Assert.Equal("Account name already taken.", Game.popup.messageText.text);
                // Ten frames later the game still sits in the login scene, so the refusal did not
                // start a scene change.
                game.Frames(10);
                Assert.Equal(Scenes.LoginScene, game.activeScene);
            }
        }

        [Fact]
        public void CreateAccountDefaultsToTheFourthServerWhenThereIsNoFifth() {
            var web = Path.Combine(Path.GetTempPath(), "game-tests-web-" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(web);
            File.WriteAllText(Path.Combine(web, "motd.txt"), "Hi");
            // Writes four server lines, S0 to S3, with %-separated fields.
            File.WriteAllText(Path.Combine(web, "serverInfo.txt"), string.Join("\n", Enumerable.Range(0, 4).Select(i => $"S{i}%2020%PvP%1%True%True")));
            try {
                using (var game = new Game(null, s => s.settings.webRoot = web).AtLogin()) {
                    game.Run("call UIWindowHelper.Show CreateAccountPanel");
                    game.Frames(2);
                    // Building the create-account window with only four servers must not log an
                    // engine exception.
                    Assert.Empty(UnityEngine.Engine.Exceptions);
                    // With no fifth server, the fourth, server3 in zero-based naming, is selected.
                    Assert.True(Game.Find<CreateAccountWindow>().server3.isSelected);
                }
            }
            finally {
                Directory.Delete(web, true);
            }
        }

        [Fact]
        public void WrongPasswordIsRefusedAndTheRightOneLogsIn() {
            using (var game = new Game().AtLogin()) {
                game.CreateAccount("pilot", "secret", "secret");
                game.Until(() => game.inMainScene);
                game.Run("call TibProxyDisconnect.Disconnect");
                game.AtLogin();

                game.Login("pilot", "wrong");
                game.Until(() => Game.popup.isVisible);
                Assert.Equal("Invalid account name or password.", Game.popup.messageText.text);
                game.Frames(10);
                Assert.Equal(Scenes.LoginScene, game.activeScene);
                Assert.False(TibProxy.gameState.IsLoggedIn);

                game.Run("call PopupMessageDialog.closeButton.OnClick");
                game.Run("set LoginWindow.accountPasswordInput.value secret");
                game.Run("call LoginWindow.OnLoginButtonClicked");
                game.Until(() => game.inMainScene);
                Assert.Equal("pilot", TibProxy.gameState.MyPlayer.Name);
            }
        }

        [Fact]
        public void SavedCharactersAreListedFillTheFormAndSurviveARestart() {
            var dir = Path.Combine(Path.GetTempPath(), "game-tests-saved-" + System.Guid.NewGuid().ToString("N"));
            try {
                using (var game = new Game(dir).AtLogin()) {
                    // Both characters use server 2. The last argument decides whether the password
                    // is saved: true for keeper, false for forgetful.
                    game.CreateAccount("keeper", "secret", "secret", 2, true);
                    game.Until(() => game.inMainScene);
                    game.Run("call TibProxyDisconnect.Disconnect");
                    game.AtLogin();
                    game.CreateAccount("forgetful", "hidden", "hidden", 2, false);
                    game.Until(() => game.inMainScene);
                    game.Run("call TibProxyDisconnect.Disconnect");
                    game.AtLogin();
                }

                // A second Game over the same directory stands for a restart, so the list must
                // come from what the first one saved.
                using (var game = new Game(dir).AtLogin()) {
                    game.Run("call UIWindowHelper.Show LoginPanel");
                    // Waits until server2 has its server info before selecting it.
                    game.Until(() => Game.Find<LoginWindow>().server2.serverInfo != null);
                    game.Run("set LoginWindow.server2.isSelected true");
                    var cells = Game.Find<KnownServerCharacters>().GetComponentsInChildren<CharacterCell>();
                    // Sorting the names keeps the assert independent of the cell order.
                    Assert.Equal(new[] { "forgetful", "keeper" }, cells.Select(c => c.accountName).OrderBy(n => n));
                    var keeper = cells.Single(c => c.accountName == "keeper");
                    Assert.Equal("AXON", keeper.shipTypeLabel.text);
                    Assert.Equal("1.00", keeper.levelLabel.text);

                    keeper.toggle.value = true;
                    var window = Game.Find<LoginWindow>();
                    Assert.Equal("keeper", window.accountNameInput.value);
                    // Selecting keeper's cell fills both fields, because its password was saved.
                    Assert.Equal("secret", window.accountPasswordInput.value);

                    cells.Single(c => c.accountName == "forgetful").toggle.value = true;
                    Assert.Equal("forgetful", window.accountNameInput.value);
                    // forgetful's password was not saved, so selecting it fills the name and
                    // clears the password field.
                    Assert.Equal("", window.accountPasswordInput.value);
                }
            }
            finally {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LogoutAndAServerDisconnectReturnToTheLoginScene() {
            using (var game = new Game().AtLogin()) {
                game.CreateAccount("pilot", "secret", "secret");
                game.Until(() => game.inMainScene);
                DisconnectEventArgs seen = null;
                // The handler keeps the latest event args, so it records both the logout and the
                // later kick.
                TibProxy.Instance.onDisconnectEvent += (s, e) => seen = e;

                game.Run("call TibProxyDisconnect.Disconnect");
                game.AtLogin();
                Assert.NotNull(seen);
                game.Until(() => !game.scenes.server.IsOnline("pilot"));
                // After logout the server no longer lists the player, and the sector map camera is
                // off.
                Assert.False(SectorMap.Instance.controller.isCameraActive);

                game.Login("pilot", "secret");
                game.Until(() => game.inMainScene);
                game.scenes.server.Kick("pilot", "Server restarting.");
                game.AtLogin();
                // The reason given to Kick reaches the client's disconnect event, and a popup
                // dialog is created for it.
                Assert.Equal("Server restarting.", seen.Reason);
                Assert.NotNull(DialogManager.GetDialog<PopupMessageDialog>());
            }
        }

        [Fact]
        public void ServerQuestionsAndPopupsOpenTheirDialogs() {
            using (var game = new Game().AtLogin()) {
                game.CreateAccount("pilot", "secret", "secret");
                game.Until(() => game.inMainScene);
                var question = DialogManager.GetDialog<AcceptDeclineDialog>();
                // The server offers the jump once the client's first keep-alive arrives.
                game.Until(() => question.isVisible, 20000);
                Assert.Equal("Jump to Earth to start your journey?", question.messageText.text);
                game.Run("call AcceptDeclineDialog.acceptButton.OnPress true");
                game.Run("call AcceptDeclineDialog.acceptButton.OnPress false");
                // Accepting the offered jump moves the player to Sol and closes the question.
                game.Until(() => TibProxy.gameState.MyLoc.IsSol);
                Assert.False(question.isVisible);

                // With false as the third argument, the popup shows no close button.
                game.scenes.server.SendPopup("pilot", "Maintenance soon.", false);
                game.Until(() => Game.popup.isVisible);
                Assert.Equal("Maintenance soon.", Game.popup.messageText.text);
                Assert.False(Game.popup.closeButton.gameObject.activeSelf);
            }
        }

        [Fact]
        public void DialogsStackAndGateTheMapInput() {
            using (var game = new Game().AtLogin()) {
                game.CreateAccount("pilot", "secret", "secret");
                game.Until(() => game.inMainScene);
                var manager = DialogManager.Instance;
                var question = DialogManager.GetDialog<AcceptDeclineDialog>();

                game.scenes.server.Ask("pilot", "Trade with bob?");
                game.Until(() => question.isVisible);
                game.scenes.server.SendPopup("pilot", "bob left.", true);
                game.Until(() => Game.popup.isVisible);
                game.Frames(1);
                Assert.True(question.isVisible);
                // The question and the popup are both open, the popup is the manager's ad, and map
                // input is off while any dialog is open.
                Assert.Equal(2, manager.openDlgCount);
                Assert.Same(Game.popup, manager.ad);
                Assert.False(SectorMap.Instance.controller.mapControlEventsEnabled);

                game.Run("call PopupMessageDialog.closeButton.OnClick");
                Assert.Equal(1, manager.openDlgCount);
                // Closing the popup leaves the question open, so map input stays off.
                Assert.False(SectorMap.Instance.controller.mapControlEventsEnabled);

                // CloseAllDialogs hides the remaining question, brings the count to zero and turns
                // map input back on.
                DialogManager.CloseAllDialogs();
                Assert.Equal(0, manager.openDlgCount);
                Assert.False(question.isVisible);
                Assert.True(SectorMap.Instance.controller.mapControlEventsEnabled);
            }
        }
    }
}
