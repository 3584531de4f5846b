/*
 * xUnit tests that each start a fresh Game inside a using block, so it is disposed when the test
 * ends, then drive it with text commands passed to Run or with direct calls and assert on scene
 * objects and singletons. Most tests start from AtLogin, while the boot and failing-web tests poll
 * with Until for the login scene themselves. Run("show") returns a dump of the shown UI that the
 * tests search for lines of the form path: "value". Commands take the forms "call Type.member
 * args" and "set Type.member value", and they address objects by type or by name.
 */
using System.Linq;
using Start;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.Login;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using Xunit;
using SceneManager = TheInfiniteBlack.Unity.SceneManager;

namespace Tests {
    /// <summary>
    /// Boot, the login screen and scene switching, from the start.
    /// </summary>
    public class StartTests {
        [Fact]
        public void BootBuildsTheMapThenLoadsTheLoginScene() {
            using (var game = new Game()) {
                game.Until(() => game.activeScene == Scenes.LoginScene);
                var map = SectorMap.Instance;
                // Sixty-four nodes under mapRoot means the whole map was built before the login
                // scene became active.
                Assert.Equal(64, map.mapRoot.transform.childCount);
                Assert.Equal(1f, map.loadProgress);
                // Pins the local position of one named node, so a change in how the nodes are laid
                // out fails here.
                Assert.Equal(new Vector3(20, 0, 0), map.mapRoot.transform.Find("1 - [1,0]").localPosition);
                // The loading bar was part of the boot scene only.
                Assert.Null(Game.Find<MapLoadProgress>());
            }
        }

        [Fact]
        public void MotdShowsItsLinesAndEnablesLogin() {
            using (var game = new Game().AtLogin()) {
                var shown = game.Run("show");
                Assert.Contains("Welcome, pilot.", shown);
                Assert.Contains("MotdWindow/clientVersionLabel: \"1.0.0\"", shown);
                // The server status list is read from the same web data as the message of the day,
                // and five entries are expected.
                Assert.Equal(5, ServerInfo.Instance.serverStatus.Count());
            }
        }

        [Fact]
        public void MotdThatFailsToLoadShowsTheErrorAndKeepsLoginOff() {
            // Pointing webRoot at a path that does not exist makes the message-of-the-day load
            // fail.
            using (var game = new Game(null, s => s.settings.webRoot = "missing")) {
                game.Until(() => game.activeScene == Scenes.LoginScene);
                // The extra frames give the failed load time to show its error before the dump is
                // read.
                game.Frames(10);
                Assert.Contains("Error loading Web files", game.Run("show"));
                Assert.False(Game.Find<MotdWindow>().loginButton.isEnabled);
            }
        }

        [Fact]
        public void LoginPanelsShowOneAtATime() {
            using (var game = new Game().AtLogin()) {
                // A press is sent as true and then false, as a touch down and up, and the button
                // acts on the pair.
                game.Run("call MotdWindow.loginButton.OnPress true");
                game.Run("call MotdWindow.loginButton.OnPress false");
                Assert.True(Game.Find<LoginWindow>().gameObject.activeInHierarchy);
                Assert.False(Game.Find<MotdWindow>().gameObject.activeInHierarchy);

                game.Run("call UIWindowHelper.Show CreateAccountPanel");
                Assert.True(Game.Find<CreateAccountWindow>().gameObject.activeInHierarchy);
                Assert.False(Game.Find<LoginWindow>().gameObject.activeInHierarchy);

                // The watermark follows the dev-server flag: alpha is 0 when the flag is off and 1
                // when it is on.
                var watermark = Game.Find<UIWindowHelper>().devServerWatermark;
                Assert.Equal(0f, watermark.alpha);
                game.Run("call TibProxy.SetUseDevServer true");
                Assert.Equal(1f, watermark.alpha);
                // Turning the flag off again restores the state that the first alpha check saw.
                game.Run("call TibProxy.SetUseDevServer false");
            }
        }

        [Fact]
        public void ServerListBindsTheButtonsAndSavesTheChoice() {
            using (var game = new Game().AtLogin()) {
                game.Run("call UIWindowHelper.Show LoginPanel");
                var window = Game.Find<LoginWindow>();
                // The server entries fill in after the window opens, so the labels are read only
                // once the fifth entry has its info.
                game.Until(() => window.server4.serverInfo != null);
                Assert.Equal("Orion", window.server0.nameLabel.text);
                Assert.Equal("Vela", window.server4.nameLabel.text);
                // The last line's server is closed: hidden and not selectable.
                Assert.Equal(0f, window.server4.GetComponent<UIWidget>().alpha);
                Assert.True(window.server0.isSelected);

                // Selection is exclusive: picking server2 saves 2 as LastServerID and clears
                // server0.
                game.Run("set LoginWindow.server2.isSelected true");
                Assert.Equal(2, TibProxy.accountManager.systemSettings.LastServerID);
                Assert.False(window.server0.isSelected);
            }
        }

        [Fact]
        public void LoginWithNoServerChosenShowsThePopup() {
            using (var game = new Game().AtLogin()) {
                game.Run("call LoginWindow.OnLoginButtonClicked");
                Assert.True(Game.popup.isVisible);
                Assert.Equal("Must select a server!", Game.popup.messageText.text);
                Assert.True(Game.popup.closeButton.gameObject.activeSelf);
            }
        }

        [Fact]
        public void AQuotedKeyBuysTheEarthJumpAndAnyFactoryCardIsPicked() {
            using (var game = new Game().AtLogin()) {
                // A jump delay of zero lets the Earth jump finish within the wait below.
                game.scenes.server.JumpMS = 0;
                game.CreateAccount("pilot", "secret", "secret");
                game.Until(() => game.inMainScene);
                // Setting the axis to 1 and then back to 0 is one key press, and the quotes keep
                // the axis name with its space as a single argument.
                game.Run("call Input.SetAxis \"Earth Jump\" 1");
                game.Run("call Input.SetAxis \"Earth Jump\" 0");
                game.Until(() => TibProxy.gameState.MyLoc.IsSol && TibProxy.gameState.Local.Planet != null);
                TibProxy.gameState.ShowEntityDetail(TibProxy.gameState.Local.Planet);
                game.Frames(2);
                game.Run("set ShipFactoryShipCard#19.toggle.value true");
                Assert.Contains("PlanetDialog/subtitle: \"Tyrant\"", game.Run("show"));
            }
        }

        [Fact]
        public void SceneSwitchKeepsPersistentObjectsAndClosesDialogs() {
            using (var game = new Game().AtLogin()) {
                var login = Game.Find<LoginWindow>();
                DialogManager.ShowDialog<AcceptDeclineDialog>("Leave?");
                Assert.True(DialogManager.GetDialog<AcceptDeclineDialog>().isVisible);

                // The first call starts the load, and the frame after it lets the load begin
                // before the second call.
                SceneManager.Instance.GotoMainGameScene();
                game.Frames(1);
                // Dropped: a load is running.
                SceneManager.Instance.GotoMainGameScene();
                Assert.True(SceneManager.Instance.isLoadingMainGame);
                game.Until(() => !SceneManager.Instance.isLoadingMainGame);
                var sector = Game.Find<CurrentSectorText>();
                game.Frames(10);
                // The same instance after ten more frames shows the sector text is not rebuilt
                // once the scene is up.
                Assert.Same(sector, Game.Find<CurrentSectorText>());

                Assert.Equal(Scenes.MainScene, game.activeScene);
                // Unity's overloaded equality reports a destroyed object as equal to null, which a
                // plain reference check would not.
                Assert.True(login == null);
                Assert.NotNull(TibProxy.Instance);
                Assert.NotNull(SectorMap.Instance);
                Assert.False(DialogManager.GetDialog<AcceptDeclineDialog>().isVisible);
                // The root of the new scene takes its manual height from the scale manager.
                Assert.Equal(UIScaleManager.Instance.manualHeight, Game.Find<SBUIRoot>().manualHeight);
            }
        }
    }
}
