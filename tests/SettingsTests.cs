/*
 * Opens the settings window in a logged-in game and works its pages through the command channel,
 * checking both the client settings objects the switches write and the Accounts.xml file written
 * on close. LoggedIn creates an account, waits for the main scene and shows the window, so each
 * test begins on the default page; Tap presses and releases a named button. Several tests also
 * drive a second player, chat, a trade or an attack to show that a setting changes behaviour and
 * not just its stored value. One test restarts the game on the same data folder to check what
 * persists.
 */
using System;
using System.IO;
using System.Linq;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.SettingsUI;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// The settings window and its pages, as the start taps them, and the settings they save.
    /// </summary>
    public class SettingsTests {
        /// <summary>
        /// The restart test passes a folder of its own so that a second Game can read back what the
        /// first one saved.
        /// </summary>
        private static Game LoggedIn(string dataPath = null) {
            var game = new Game(dataPath).AtLogin();
            game.CreateAccount("pilot", "secret", "secret");
            game.Until(() => game.inMainScene);
            game.Run("call SettingsWindow[SettingsWindow].Show");
            return game;
        }

        private static void Tap(Game game, string button) {
            game.Run($"call SBUIButton[{button}].OnPress true");
            game.Run($"call SBUIButton[{button}].OnPress false");
        }

        /// <summary>
        /// What the engine prints (opened web pages) while the action runs.
        /// </summary>
        private static string Printed(Action action) {
            // Console.Out is swapped for a StringWriter and restored in finally, so output goes
            // back to the console even if the action throws.
            var old = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(printed);
            try {
                action();
            } finally {
                Console.SetOut(old);
            }
            return printed.ToString();
        }

        /// <summary>
        /// Accounts.xml in the game's data folder holds the saved settings checked below.
        /// </summary>
        private static string AccountsXml(Game game) {
            return File.ReadAllText(Path.Combine(game.dataPath, "Accounts.xml"));
        }

        /// <summary>
        /// Bob, a second player with the pilot at Earth, proposes a trade: the client cancels it at once
        /// and opens no trade window.
        /// </summary>
        private static void DeclinesBobsTrade(Game game) {
            // The pilot is moved to Earth so the second player meets it in the same sector before
            // proposing the trade.
            game.scenes.server.MoveTo("pilot", TradeTests.Earth, TradeTests.Earth);
            using (var bob = TradeTests.Bob(game)) {
                bob.Send("TRADE", "0", TradeTests.Other().Player.ID.ToString(), "0", "0", "", TibProxy.gameState.MyPlayer.ID.ToString(), "10", "0", "");
                // The refusal is seen on the second player's side as the server's tab-separated
                // TRADEFAILED line, while no trade dialog opens on the pilot's side.
                game.Until(() => bob.Got("TRADEFAILED\tpilot cancelled the trade."));
                Assert.False(Game.Find<TradeDialog>().gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void WindowOpensOnItsDefaultTabShowsPagesAndSavesOnClose() {
            using (var game = LoggedIn()) {
                // The window opens on the system page; switching to the social tab and choosing
                // the event log hides it.
                Assert.True(Game.Find<ListMenuOptionSystem>().gameObject.activeInHierarchy);
                game.Run("set UIToggle[SocialTab].value true");
                game.Run("call SettingsUIToggleMenuOption[EventLogOption].OnClick");
                Assert.False(Game.Find<ListMenuOptionSystem>().gameObject.activeInHierarchy);
                Assert.True(Game.Find<ListMenuOptionEventLog>().gameObject.activeInHierarchy);

                // Only the universe switch is turned off, so the saved block shows Server true
                // beside Universe false.
                game.Run("set ListMenuOptionEventLog.dataContext.chatFilters.universeSwitch.value false");
                game.Run("call SBUIButton[CloseButton].OnPress true");
                game.Run("call SBUIButton[CloseButton].OnPress false");
                Assert.False(DialogManager.GetDialog<SettingsWindow>().gameObject.activeSelf);
                // Carriage returns are stripped so the check holds whatever line endings the XML
                // writer uses.
                Assert.Contains("<EventLog>\n        <Chat>\n          <Server>true</Server>\n          <Universe>false</Universe>", AccountsXml(game).Replace("\r", ""));
            }
        }

        [Fact]
        public void SystemPageWritesItsSettingsAndARejectedTradeIsDeclined() {
            using (var game = LoggedIn()) {
                var show = game.Run("show");
                Assert.Contains("SystemPage/combatFlash/controlLabel: \"Combat Flash\"", show);
                Assert.Contains("SystemPage/filterProfanity/controlLabel: \"Filter Profanity\"", show);
                var system = TibProxy.accountManager.systemSettings;
                // Each switch writes through to the settings objects at once: the checks before
                // the close pass without any save.
                game.Run("set SystemSettingsViewModel.gridLines.value false");
                game.Run("set SystemSettingsViewModel.background.value false");
                game.Run("set SystemSettingsViewModel.music.value 0.25");
                game.Run("set SystemSettingsViewModel.rejectTrades.value true");
                Assert.False(system.Gridlines);
                Assert.Equal(0.25f, Music.volume);
                Assert.True(TibProxy.mySettings.Social.RejectTrades);
                Assert.False(TibProxy.mySettings.Social.RejectInvites);

                // Closing applies the visuals: the skybox turns to a solid colour and the grid
                // hides.
                game.Run("call SBUIButton[CloseButton].OnPress true");
                game.Run("call SBUIButton[CloseButton].OnPress false");
                Assert.Equal(SkyboxManager.SkyboxStyle.SolidColor, Game.Find<SkyboxManager>().style);
                Assert.False(Game.Find<MapGrid>().gameObject.activeSelf);

                // RejectTrades is on, so the second player's trade is cancelled.
                DeclinesBobsTrade(game);
            }
        }

        [Fact]
        public void ChatWindowFilterSwitchesWriteTheTabsFilter() {
            using (var game = LoggedIn()) {
                // Opening the chat windows page and then its chat filters binds the filter
                // switches to the current tab.
                game.Run("call SettingsUIToggleMenuOption[ChatWindowsOption].OnClick");
                game.Run("call SettingsUIToggleMenuOption[ChatFiltersOption].OnClick");
                game.Run("set UIToggle[ServerTab].value true");
                // After the tab changes to Server, the chat filter switches stay hidden until
                // their option is clicked again.
                Assert.DoesNotContain("chatFilters/sectorSwitch", game.Run("show"));
                game.Run("call SettingsUIToggleMenuOption[ChatFiltersOption].OnClick");
                Assert.Contains("ChatWindowsPage/filters/chatFilters/sectorSwitch [toggle off]", game.Run("show"));
                // The sector switch is written to the Server tab's filters only; the universe tab
                // stays off, as checked below.
                game.Run("set ListMenuOptionSocial.dataContext.chatFilters.sectorSwitch.value true");
                // A filter page opened again is bound again.
                foreach (var page in new[] { "Unit", "Attack", "Unit" }) {
                    game.Run($"call SettingsUIToggleMenuOption[{page}FiltersOption].OnClick");
                }
                // After the unit filters, the chat filters' root is hidden.
                Assert.False(Game.Find<ListMenuOptionSocial>().chatFiltersRoot.activeSelf);
                game.Run("set ListMenuOptionSocial.dataContext.combatFilters.unitFilters.ship.enemySwitch.value true");

                var server = TibProxy.mySettings.Social.ServerChat;
                Assert.True(server.Chat.Sector);
                Assert.False(TibProxy.mySettings.Social.UniverseChat.Chat.Sector);
                Assert.True(server.Combat.Units.Ship.Enemy);

                game.Run("set UIToggle[SocialTab].value true");
                game.Run("call SettingsUIToggleMenuOption[EventLogOption].OnClick");
                // The event log's own sector switch is off, so the sector chat below must not
                // reach the event log.
                game.Run("set ListMenuOptionEventLog.dataContext.chatFilters.sectorSwitch.value false");
                Tap(game, "CloseButton");
                // Reads the private channel dictionary by reflection, keyed by channel name, to
                // count paragraphs per channel.
                var channels = (System.Collections.Generic.Dictionary<string, ChatChannel>)typeof(ChatDialog)
                    .GetField("_commonChatChannels", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .GetValue(DialogManager.GetDialog<ChatDialog>());
                var log = EventLog.Instance.eventLogView.data.Count;
                game.Run("call ChatDialog.ShowSectorChat");
                game.Run("set ChatDialog.chatInput.value near");
                game.Run("call ChatDialog.OnInputSubmit");
                // The message is counted in Server and Sector but not Universe, as the filters
                // above say, and the event log count is unchanged.
                game.Until(() => channels["Server"].paragraphs.Count == 1);
                Assert.Equal(1, channels["Sector"].paragraphs.Count);
                Assert.Equal(0, channels["Universe"].paragraphs.Count);
                Assert.Equal(log, EventLog.Instance.eventLogView.data.Count);
            }
        }

        /// <summary>
        /// The event log page's unit filters open from their option, captioned, and again after the
        /// misc filters; with NPCs switched off there (saved, and off when the page reopens), an
        /// attack on the pirate at Earth puts no combat line in the event log.
        /// </summary>
        [Fact]
        public void EventLogFilterPageOpensFromItsOptionAndItsSwitchHidesCombat() {
            using (var game = LoggedIn()) {
                // A 50 ms attack cooldown lets the fight with the pirate end within a few frames.
                game.scenes.server.attackCooldownMs = 50;
                game.Run("set UIToggle[SocialTab].value true");
                game.Run("call SettingsUIToggleMenuOption[EventLogOption].OnClick");
                Assert.DoesNotContain("unitFilters/npcSwitch", game.Run("show"));
                foreach (var page in new[] { "Unit", "Misc", "Unit" }) {
                    game.Run($"call SettingsUIToggleMenuOption[{page}FiltersOption].OnClick");
                }
                var show = game.Run("show");
                Assert.Contains("EventLogPage/filters/unitFilters/npcSwitch [toggle on]", show);
                Assert.Contains("unitFilters/npcSwitch/controlLabel: \"Npc\"", show);
                Assert.Contains("unitFilters/repairDrone/filterName: \"Repair Drone\"", show);
                game.Run("set ListMenuOptionEventLog.dataContext.combatFilters.unitFilters.npcSwitch.value false");
                Tap(game, "CloseButton");
                var saved = AccountsXml(game);
                // The search starts at the EventLog element so an NPC setting in an earlier
                // section cannot satisfy it.
                Assert.Contains("<NPC>false</NPC>", saved.Substring(saved.IndexOf("<EventLog>")));
                game.Run("call SettingsWindow[SettingsWindow].Show");
                game.Run("set UIToggle[SocialTab].value true");
                game.Run("call SettingsUIToggleMenuOption[EventLogOption].OnClick");
                game.Run("call SettingsUIToggleMenuOption[UnitFiltersOption].OnClick");
                Assert.Contains("EventLogPage/filters/unitFilters/npcSwitch [toggle off]", game.Run("show"));
                Tap(game, "CloseButton");

                game.scenes.server.MoveTo("pilot", TradeTests.Earth, TradeTests.Earth);
                game.Until(() => game.Run("show").Contains("NpcCard"));
                game.Run("call NpcUnitCardCell.OnPress true");
                game.Run("call NpcUnitCardCell.OnPress false");
                // The NPC card leaving the list marks the end of the fight; with NPCs filtered, no
                // combat entry may have been logged.
                game.Until(() => !game.Run("show").Contains("NpcCard"));
                Assert.DoesNotContain(EventLog.Instance.eventLogView.data.values, c => c.cellData is CombatEventArgs);
            }
        }

        [Fact]
        public void FriendsAreAddedEditedAndDeletedAndTheNamesSaved() {
            using (var game = LoggedIn()) {
                game.Run("call SettingsUIToggleMenuOption[FriendsListOption].OnClick");
                game.Run("call ListMenuOptionStringFilters.OnAddClicked");
                // Adding makes an empty cell; setting its text makes the name a friend at once,
                // and the lower-case lookup still finds it.
                game.Run("set StringFilterListCellView.stringInput.value Bob");
                Assert.True(TibProxy.mySettings.Social.IsFriend("bob"));
                game.Run("call SettingsWindow[SettingsWindow].Hide");
                game.Run("call SettingsWindow[SettingsWindow].Show");
                game.Run("call SettingsUIToggleMenuOption[FriendsListOption].OnClick");
                game.Run("call ListMenuOptionStringFilters.OnAddClicked");
                game.Run("set StringFilterListCellView[].stringInput.value Carl");
                // The second cell is set to Carl and the first one deleted, so only Carl is saved
                // on close.
                game.Run("call StringFilterListCellView[Bob].Delete");
                game.Run("call SBUIButton[CloseButton].OnPress true");
                game.Run("call SBUIButton[CloseButton].OnPress false");

                Assert.Contains("<FriendList>\n          <StringFilter>\n            <Value>Carl</Value>\n          </StringFilter>\n        </FriendList>", AccountsXml(game).Replace("\r", ""));

                // A names page with no list shows and hides all the same.
                game.Run("call SettingsWindow[SettingsWindow].Show");
                game.Run("set UIToggle[SocialTab].value true");
                // Finds the ignore-list page among inactive children as well and removes its list
                // controller.
                var ignore = DialogManager.GetDialog<SettingsWindow>().GetComponentsInChildren<ListMenuOptionStringFilters>(true).First(p => p.collection == ListMenuOptionStringFilters.StringFilterCollectionType.IgnoreList);
                ignore.listController = null;
                game.Run("call SettingsUIToggleMenuOption[IgnoreListOption].OnClick");
                // Without a list controller the page still activates and deactivates with its
                // option.
                Assert.True(ignore.gameObject.activeSelf);
                game.Run("call SettingsUIToggleMenuOption[FriendsListOption].OnClick");
                Assert.False(ignore.gameObject.activeSelf);
            }
        }

        [Fact]
        public void SystemMenuOpensPagesSettingsAndLogsOff() {
            using (var game = LoggedIn()) {
                game.Run("call SettingsWindow[SettingsWindow].Hide");
                var look = Game.Find<SBUITooltipListener>().GetComponent<UILabel>();
                game.Run("call SBUIButton[SystemButton].OnPress true");
                // The tooltip listener's label turns yellow while the system button is held and
                // white again on release.
                Assert.Equal(new Color(1f, 1f, 0f, 1f), look.color);
                game.Run("call SBUIButton[SystemButton].OnPress false");
                Assert.Equal(Color.white, look.color);
                // Opening a page is checked by what the engine prints: the tutorial link exactly,
                // the wiki link as a prefix.
                Assert.Equal("OpenURL: http://www.studio.example/tutorial.php?mobile=1\n", Printed(() => Tap(game, "TutorialButton")));
                Assert.Contains("OpenURL: https://www.studio.example/wiki/", Printed(() => Tap(game, "WikiButton")));
                Tap(game, "BlackDollarsButton");
                Assert.True(DialogManager.GetDialog<BlackDollarPopupDialog>().gameObject.activeSelf);
                // The settings button swaps the system dialog for the settings window.
                Tap(game, "SettingsButton");
                Assert.False(DialogManager.GetDialog<SystemDialog>().gameObject.activeSelf);
                Assert.True(DialogManager.GetDialog<SettingsWindow>().gameObject.activeSelf);

                Tap(game, "SystemButton");
                Tap(game, "LogOffButton");
                // AtLogin waits for the login screen after the log off; the state is then logged
                // out.
                game.AtLogin();
                Assert.False(TibProxy.gameState.IsLoggedIn);
            }
        }

        [Fact]
        public void EntityListPageWritesItsSwitchesAndMovesAUnitTypeInAColumn() {
            using (var game = LoggedIn()) {
                game.Run("call SettingsUIToggleMenuOption[EntityListsOption].OnClick");
                // Both switches write to the entity list settings at once.
                game.Run("set EntityListSettingsViewModel.hideOnMapScroll.value true");
                game.Run("set EntityListSettingsViewModel.tapToAttack.value false");
                game.Run("set UIToggle[ColumnBTab].value true");
                // In column B the planet, moved up twice, takes order 10 with the two repair drone
                // entries after it at 11 and 12; the asteroid, moved down, ends at 21.
                game.Run("call EntityListSortController.planet.OnCellSelected");
                Tap(game, "MoveUpButton");
                Tap(game, "MoveUpButton");
                game.Run("call EntityListSortController.asteroid.OnCellSelected");
                Tap(game, "MoveDownButton");

                var lists = TibProxy.mySettings.EntityList;
                Assert.True(lists.HideOnMapScroll);
                Assert.False(lists.TapToAttack);
                Assert.Equal(10, lists.ColumnB.Planet.SortOrder);
                Assert.Equal(11, lists.ColumnB.RepairDroneEnemy.SortOrder);
                Assert.Equal(12, lists.ColumnB.RepairDroneNeutral.SortOrder);
                Assert.Equal(21, lists.ColumnB.Asteroid.SortOrder);
                // Column A is not touched and keeps its planet at 12; the cell's name carries the
                // order in brackets.
                Assert.Equal(12, lists.ColumnA.Planet.SortOrder);
                Assert.Equal("[10] Planet", Game.Find<EntityListSortController>().planet.name);
            }
        }

        [Fact]
        public void ResetAndDevServerLoginAskFirst() {
            using (var game = LoggedIn()) {
                game.Run("set SystemSettingsViewModel.filterProfanity.value false");
                // Reset asks first: until the accept button, FilterProfanity stays off, and
                // accepting restores it to on.
                Tap(game, "ResetButton");
                var ask = DialogManager.GetDialog<AcceptDeclineDialog>();
                Assert.True(ask.gameObject.activeSelf);
                Assert.False(TibProxy.mySettings.Social.FilterProfanity);
                game.Run("call AcceptDeclineDialog.acceptButton.OnPress true");
                game.Run("call AcceptDeclineDialog.acceptButton.OnPress false");
                Assert.True(TibProxy.mySettings.Social.FilterProfanity);

                // A host under the reserved .invalid domain never resolves; the dev server button
                // also asks first, so the game stays logged in until the accept.
                game.Run("set TibProxy.devServerHost dev.invalid");
                Tap(game, "DevServerButton");
                Assert.True(TibProxy.gameState.IsLoggedIn);
                game.Run("call AcceptDeclineDialog.acceptButton.OnPress true");
                game.Run("call AcceptDeclineDialog.acceptButton.OnPress false");
                game.AtLogin();
                // Accepting logs off and leaves UseDevServer on, so the next login tries that host
                // and shows the connection error.
                Assert.True(TibProxy.UseDevServer);
                game.Login("pilot", "secret");
                game.Until(() => Game.popup.isVisible);
                Assert.Equal("Unable to connect to the server.", Game.popup.messageText.text);
            }
        }

        [Fact]
        public void SettingsAreKeptAfterARestartAndTheMusicSliderFollowsThem() {
            // A fresh temp folder per run, deleted in finally, keeps saved settings from leaking
            // between tests.
            var data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            try {
                using (var game = LoggedIn(data)) {
                    game.Run("set SystemSettingsViewModel.background.value false");
                    game.Run("set SystemSettingsViewModel.music.value 0.25");
                    game.Run("set SystemSettingsViewModel.gridLines.value false");
                    game.Run("set SystemSettingsViewModel.rejectTrades.value true");
                    game.Run("call SettingsUIToggleMenuOption[EntityListsOption].OnClick");
                    game.Run("set UIToggle[ColumnATab].value true");
                    game.Run("call EntityListSortController.planet.OnCellSelected");
                    Tap(game, "MoveUpButton");
                    Tap(game, "CloseButton");
                }
                // A second Game on the same folder: the skybox style comes from the saved system
                // settings already at the login screen.
                using (var game = new Game(data).AtLogin()) {
                    Assert.Equal(SkyboxManager.SkyboxStyle.SolidColor, Game.Find<SkyboxManager>().style);
                    game.Login("pilot", "secret");
                    game.Until(() => game.inMainScene);
                    var music = Game.Find<UIMusicVolume>().GetComponent<UISlider>();
                    Assert.Equal(0.25f, music.value);
                    // Moving the slider writes the music setting back, so the link runs both ways.
                    game.Run("set UIMusicVolume.mSlider.value 0.75");
                    Assert.Equal(0.75f, TibProxy.accountManager.systemSettings.Music);
                    Assert.False(Game.Find<MapGrid>().gameObject.activeSelf);
                    // Column A's planet, 12 when untouched as the entity list test shows, was
                    // moved up once before the restart: 11.
                    Assert.Equal(11, TibProxy.mySettings.EntityList.ColumnA.Planet.SortOrder);
                    // RejectTrades survived the restart as well.
                    DeclinesBobsTrade(game);
                }
            } finally {
                Directory.Delete(data, true);
            }
        }

        [Fact]
        public void SmallWidgetsShowAndAnswerTaps() {
            using (var game = LoggedIn()) {
                game.Run("call SettingsWindow[SettingsWindow].Hide");
                var shown = game.Run("show");
                Assert.Contains("UI Root/Scaled/Version: \"Build 100\"", shown);
                // The clock shows hours, minutes and seconds with two digits each.
                Assert.Matches("UI Root/Scaled/Clock: \"\\d\\d:\\d\\d:\\d\\d\"", shown);

                // Key taps append digits; holding Key0 for 60 frames clears the input, and so does
                // a click on the reset input after another digit.
                Tap(game, "Key1");
                Tap(game, "Key2");
                Assert.Equal("12", Game.Find<UIResetInput>().input.value);
                game.Run("call SBUIButton[Key0].OnPress true");
                game.Frames(60);
                game.Run("call SBUIButton[Key0].OnPress false");
                Assert.Equal("", Game.Find<UIResetInput>().input.value);
                Tap(game, "Key3");
                game.Run("call UIResetInput.OnClick");
                Assert.Equal("", Game.Find<UIResetInput>().input.value);

                // Full screen is set, the button label then offers Windowed, and the choice is
                // stored in PlayerPrefs as FS=1.
                game.Run("call UIFullScreen.OnClickBtn FullScreen");
                Assert.True(Screen.fullScreen);
                Assert.Contains("FullScreen/label: \"Windowed\"", game.Run("show"));
                Assert.Contains("FS=1", File.ReadAllText(Path.Combine(game.dataPath, "PlayerPrefs.txt")));

                game.Run("call DelegateObjectActivation.Deactivate");
                Assert.False(Game.Find<DelegateObjectActivation>().gameObject.activeSelf);
                game.Run("call DelegateObjectActivation.Activate");
                Assert.True(Game.Find<DelegateObjectActivation>().gameObject.activeSelf);

                // After 300 idle frames the tooltip is hidden; a hover shows it at once.
                game.Frames(300);
                var tip = Game.Find<SBUIToolTip>().GetComponent<UIWidget>();
                Assert.Equal(0f, tip.alpha);
                game.Run("call SBUITooltipListener.OnHover true");
                Assert.Equal(1f, tip.alpha);
                // Hovered again while it shrinks, it stays shown.
                game.Frames(50);
                game.Run("call SBUITooltipListener.OnHover false");
                game.Run("call SBUITooltipListener.OnHover true");
                game.Frames(60);
                Assert.Equal(1f, tip.alpha);
                // Show(false) leaves the callout object active.
                game.Run("call SBUICalloutTooltip.Show false");
                Assert.True(Game.Find<SBUICalloutTooltip>().gameObject.activeSelf);

                // A message box opened from code shows its content in the dump.
                UIMessageBox.Show("Note", "Saved.");
                Assert.Contains("MessageBoxWindow/content: \"Saved.\"", game.Run("show"));
            }
        }

        [Fact]
        public void TouchInputGetsTheUICameras() {
            using (var game = new Game().AtLogin()) {
                var touch = Game.Find<EasyTouch>();
                // At the login screen the touch input already has its NGUI layer mask and exactly
                // the scene's UICamera camera.
                Assert.Equal(1, touch.nGUILayers.value);
                Assert.Equal(new[] { Game.Find<UICamera>().cachedCamera }, touch.nGUICameras);
            }
        }

        [Fact]
        public void ScaleDialogScalesTheUIAndListsAndSetsFontSizesAndScreenDialogsShowTheScreen() {
            using (var game = LoggedIn()) {
                // Opening the scale dialog hides the settings window.
                Tap(game, "UiScaleButton");
                var scale = DialogManager.GetDialog<UnifiedScaleDialog>();
                Assert.True(scale.gameObject.activeSelf);
                Assert.False(DialogManager.GetDialog<SettingsWindow>().gameObject.activeSelf);
                game.Run("set UnifiedScaleDialog.uiScaleSlider.value 0.25");
                game.Run("set UnifiedScaleDialog.entityListScaleSlider.value 0.5");
                game.Run("set UnifiedScaleDialog.chatFontSizeSlider.value 0.5");
                game.Run("set UnifiedScaleDialog.eventLogFontSizeSlider.value 1");
                // The sliders run over the scalers' ranges, 0.5 to 2.
                Assert.Equal(0.875f, TibProxy.accountManager.systemSettings.UiScale);
                Assert.Equal(0.875f, Game.Find<ScalableUserInterfaceTransform>().transform.localScale.x);
                Assert.Equal(1.25f, TibProxy.mySettings.EntityList.Scale);
                Assert.Equal(20, DialogManager.GetDialog<ChatDialog>().view.paragraphFontSize);
                Assert.Equal(24, EventLog.Instance.eventLogView.fontSize);
                Tap(game, "CloseButton");
                // After the close the event log font size is in Accounts.xml.
                Assert.Contains("<eventLogFontSize>24</eventLogFontSize>", AccountsXml(game));
                game.Run("call SettingsWindow[SettingsWindow].ShowUiScaleDialog");
                // Reopened, the slider is set back from the stored 0.875 to 0.25, within four
                // decimals, without changing the stored scale.
                Assert.Equal(0.25f, scale.uiScaleSlider.value, 4);
                Assert.Equal(0.875f, TibProxy.accountManager.systemSettings.UiScale);
                Tap(game, "CloseButton");
                // A scaler with no alias still scales its transform.
                game.Run("add EntityListScaler");
                game.Frames(1);
                // A scaler added with no alias takes the entity list scale 1.25 after one frame.
                Assert.Equal(1.25f, UnityEngine.Object.FindObjectsOfType<EntityListScaler>().First(s => s.alias == null).transform.localScale.x);

                game.Run("call ScreenInfoDialog[ScreenInfoDialog].Show");
                Assert.Contains("UIRoot Minimum Height: 320", DialogManager.GetDialog<ScreenInfoDialog>().label.text);
                // Toggling the scale style makes the root's scaling Constrained within 12 frames,
                // and the debug label reports the style.
                game.Run("call ScreenManagerDebugWindow.ToggleScaleStyle");
                game.Frames(12);
                Assert.Equal(UIRoot.Scaling.Constrained, NGUITools.FindInParents<UIRoot>(Game.Find<TheInfiniteBlack.Unity.ScreenManagerDebugWindow>().gameObject).scalingStyle);
                Assert.Contains("UIRoot Scaling Style:", Game.Find<TheInfiniteBlack.Unity.ScreenManagerDebugWindow>().label.text);
            }
        }

        /// <summary>
        /// The settings menu builder (an editor tool) built again from its context menu replaces
        /// its groups.
        /// </summary>
        [Fact]
        public void SettingsMenuBuiltAgainKeepsOneSetOfGroups() {
            using (var game = new Game().AtLogin()) {
                // Builds a menu with one Audio group and no detail selectors; building twice must
                // leave a single child under optionsRoot, so each build removes the groups of the
                // build before.
                var menu = new Start.Builder(false).Make<UISettingsMenu>("Menu", null, m => m.settingGroupInfos = new[] {
                    new SettingsGroupInfo { headingText = "Audio", detailSelectors = new DetailSelectorInfo[0] },
                }, typeof(UITable));
                game.Run("call UISettingsMenu.BuildMenu");
                game.Run("call UISettingsMenu.BuildMenu");
                Assert.Equal(1, menu.optionsRoot.transform.childCount);
            }
        }
    }
}
