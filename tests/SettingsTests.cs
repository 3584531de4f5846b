using System.IO;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.SettingsUI;
using TheInfiniteBlack.Unity.UI;
using Xunit;

namespace Tests {
    /// <summary>
    /// The settings window and its pages, as the start taps them, and the settings they save.
    /// </summary>
    public class SettingsTests {
        private static Game LoggedIn(string dataPath = null) {
            var game = new Game(dataPath).AtLogin();
            game.CreateAccount("pilot", "secret", "secret");
            game.Until(() => game.inMainScene);
            game.Run("call SettingsWindow[SettingsWindow].Show");
            return game;
        }

        private static string accounts(Game game) {
            return File.ReadAllText(Path.Combine(game.dataPath, "Accounts.xml"));
        }

        [Fact]
        public void WindowOpensOnItsDefaultTabShowsPagesAndSavesOnClose() {
            using (var game = LoggedIn()) {
                Assert.True(Game.Find<ListMenuOptionSystem>().gameObject.activeInHierarchy);
                game.Run("set UIToggle[SocialTab].value true");
                game.Run("call SettingsUIToggleMenuOption[EventLogOption].OnClick");
                Assert.False(Game.Find<ListMenuOptionSystem>().gameObject.activeInHierarchy);
                Assert.True(Game.Find<ListMenuOptionEventLog>().gameObject.activeInHierarchy);

                game.Run("set ListMenuOptionEventLog.dataContext.chatFilters.universeSwitch.value false");
                game.Run("call SBUIButton[CloseButton].OnPress true");
                game.Run("call SBUIButton[CloseButton].OnPress false");
                Assert.False(DialogManager.GetDialog<SettingsWindow>().gameObject.activeSelf);
                Assert.Contains("<EventLog>\n        <Chat>\n          <Server>true</Server>\n          <Universe>false</Universe>", accounts(game).Replace("\r", ""));
            }
        }

        [Fact]
        public void SystemPageWritesItsSettingsAndARejectedTradeIsDeclined() {
            using (var game = LoggedIn()) {
                var system = TibProxy.accountManager.systemSettings;
                game.Run("set SystemSettingsViewModel.gridLines.value false");
                game.Run("set SystemSettingsViewModel.background.value false");
                game.Run("set SystemSettingsViewModel.music.value 0.25");
                game.Run("set SystemSettingsViewModel.rejectTrades.value true");
                Assert.False(system.Gridlines);
                Assert.Equal(0.25f, Music.volume);
                Assert.True(TibProxy.mySettings.Social.RejectTrades);
                Assert.False(TibProxy.mySettings.Social.RejectInvites);

                game.Run("call SBUIButton[CloseButton].OnPress true");
                game.Run("call SBUIButton[CloseButton].OnPress false");
                Assert.Equal(SkyboxManager.SkyboxStyle.SolidColor, Game.Find<SkyboxManager>().style);

                game.scenes.server.Ask("pilot", "Trade with bob?", "TRADE");
                game.Frames(30);
                Assert.False(DialogManager.GetDialog<AcceptDeclineDialog>().gameObject.activeSelf);
                game.scenes.server.Ask("pilot", "Join bob's group?", "INVITE");
                game.Until(() => DialogManager.GetDialog<AcceptDeclineDialog>().gameObject.activeSelf);
            }
        }

        [Fact]
        public void ChatWindowFilterSwitchesWriteTheTabsFilter() {
            using (var game = LoggedIn()) {
                game.Run("call SettingsUIToggleMenuOption[ChatWindowsOption].OnClick");
                game.Run("set UIToggle[ServerTab].value true");
                game.Run("call ListMenuOptionSocial.chatFiltersRoot.SetActive true");
                game.Run("set ListMenuOptionSocial.dataContext.chatFilters.sectorSwitch.value true");
                game.Run("call ListMenuOptionSocial.unitFiltersRoot.SetActive true");
                game.Run("set ListMenuOptionSocial.dataContext.combatFilters.unitFilters.ship.enemySwitch.value true");

                var server = TibProxy.mySettings.Social.ServerChat;
                Assert.True(server.Chat.Sector);
                Assert.False(TibProxy.mySettings.Social.UniverseChat.Chat.Sector);
                Assert.True(server.Combat.Units.Ship.Enemy);
                Assert.True(new ChatEventArgs(TibProxy.gameState, "hi", "", "bob", ChatType.Sector).IsVisible(server));
            }
        }

        [Fact]
        public void FriendsAreAddedEditedAndDeletedAndTheNamesSaved() {
            using (var game = LoggedIn()) {
                game.Run("call SettingsUIToggleMenuOption[FriendsListOption].OnClick");
                game.Run("call ListMenuOptionStringFilters.OnAddClicked");
                game.Run("set StringFilterListCellView.stringInput.value Bob");
                Assert.True(TibProxy.mySettings.Social.IsFriend("bob"));
                game.Run("call SettingsWindow[SettingsWindow].Hide");
                game.Run("call SettingsWindow[SettingsWindow].Show");
                game.Run("call SettingsUIToggleMenuOption[FriendsListOption].OnClick");
                game.Run("call ListMenuOptionStringFilters.OnAddClicked");
                game.Run("set StringFilterListCellView[].stringInput.value Carl");
                game.Run("call StringFilterListCellView[Bob].Delete");
                game.Run("call SBUIButton[CloseButton].OnPress true");
                game.Run("call SBUIButton[CloseButton].OnPress false");

                Assert.Contains("<FriendList>\n          <StringFilter>\n            <Value>Carl</Value>\n          </StringFilter>\n        </FriendList>", accounts(game).Replace("\r", ""));
            }
        }
    }
}
