/*
 * Drives a signed-in client ("alice") against a local game server while extra `Peer` connections
 * act as other players, then checks chat channels, private tabs, the player directory, help
 * overlay and event log. Every test builds its client through `Alice`, which runs account creation
 * and waits for the main scene. The tests then read client state through `ChatDialog`, `EventLog`
 * and the live settings object. Input goes in as console-style `game.Run` commands and as direct
 * event delegate calls. Waits use `game.Until` or fixed frame counts, because server replies
 * arrive over the socket and need several frames to land.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Server;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.UI;
using Xunit;

namespace Tests {
    /// <summary>
    /// Chat, private conversations, the player directory and the event log. "alice" plays the
    /// client; "bob" is a second player speaking the protocol over his own connection.
    /// </summary>
    public class ChatTests {
        /// <summary>
        /// Blocks until the main scene is up, so every caller gets a client whose dialogs and map
        /// singletons already exist.
        /// </summary>
        private static Game Alice() {
            var game = new Game().AtLogin();
            game.CreateAccount("alice", "secret", "secret");
            game.Until(() => game.inMainScene);
            return game;
        }

        /// <summary>
        /// Looked up on every use rather than cached, so each test sees the dialog belonging to its
        /// own `Game`.
        /// </summary>
        private static ChatDialog chat {
            get { return DialogManager.GetDialog<ChatDialog>(); }
        }

        /// <summary>
        /// Returns the formatted markup of each paragraph in the order the channel holds them, so
        /// tests compare the rendered text, colour tags included.
        /// </summary>
        private static string[] Lines(ChatChannel channel) {
            return channel.paragraphs.values.Select(p => p.formattedText).ToArray();
        }

        /// <summary>
        /// Reads the dialog's private `_commonChatChannels` dictionary by reflection, keyed by the
        /// enum name (for example "Sector"). An unknown key throws rather than returning null.
        /// </summary>
        private static ChatChannel Channel(ChatType type) {
            var channels = (Dictionary<string, ChatChannel>)typeof(ChatDialog)
                .GetField("_commonChatChannels", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(chat);
            return channels[type.ToString()];
        }

        /// <summary>
        /// How many of the lines starting with the text both the event log and the Events tab show.
        /// </summary>
        private static int Shown(string text) {
            // Rebuilds each log cell's text through `AppendText` because the cells store the event
            // arguments, not the text.
            var log = EventLog.Instance.eventLogView.data.values.Count(c => {
                var sb = new StringBuilder();
                ((GameEventArgs)c.cellData).AppendText(sb);
                return sb.ToString().StartsWith(text);
            });
            // The minimum of the two counts makes a line count only as often as both views show
            // it. For example, if the log has 1 match and the Events tab has 0, the result is 0.
            return Math.Min(log, Lines(Channel(ChatType.Event)).Count(l => l.StartsWith(text)));
        }

        /// <summary>
        /// A press followed by a release, so handlers bound to either edge fire as they would for a
        /// real tap.
        /// </summary>
        private static void Tap(Game game, string button) {
            game.Run($"call SBUIButton[{button}].OnPress true");
            game.Run($"call SBUIButton[{button}].OnPress false");
        }

        [Fact]
        public void TheChatButtonOrEnterOpensChatWithMapInputOffAndTheBackgroundClosesIt() {
            using (var game = Alice()) {
                // Opening chat must also turn off both the touch and keyboard map controllers, so
                // that typing does not move the map.
                Tap(game, "ChatButton");
                Assert.True(chat.isVisible);
                Assert.Equal(1, DialogManager.Instance.openDlgCount);
                Assert.False(SectorMap.Instance.controller.mapControlEventsEnabled);
                Assert.False(KeyboardMapController.Instance.isEnabled);

                Tap(game, "Background");
                Assert.False(chat.isVisible);
                Assert.True(SectorMap.Instance.controller.mapControlEventsEnabled);

                // The Return key, pressed and released with chat closed, reopens the dialog just
                // as the button does.
                game.Run("call Input.SetKey Return true");
                game.Run("call Input.SetKey Return false");
                Assert.True(chat.isVisible);
            }
        }

        [Fact]
        public void ChannelsFollowTheSettingsAndTheSideMenuSwitchesChannel() {
            using (var game = Alice()) {
                // The channel filters are expected to be the very settings objects, not copies, so
                // later edits to the settings take effect without re-wiring.
                var social = TibProxy.mySettings.Social;
                Assert.Same(social.SectorChat, Channel(ChatType.Sector).filter);
                Assert.Same(social.EventsChat, Channel(ChatType.Event).filter);
                Assert.Equal(social.chatFontSize, chat.view.paragraphFontSize);

                Tap(game, "ChatButton");
                // Universe is the channel selected on first open.
                Assert.Same(Channel(ChatType.Universe), chat.currentChannel);
                Tap(game, "SectorTab");
                Assert.Same(Channel(ChatType.Sector).paragraphs, chat.view.data);
                Assert.Equal("Sector", chat.chatInput.defaultText);
                // Each tab swaps the directory's data source: the Sector tab lists local players,
                // while the Events tab lists online players and shows no input placeholder.
                Assert.IsType<LocalPlayersDirectoryIndex>(chat.playerDirectory.view.data);
                Tap(game, "EventsTab");
                Assert.Equal("", chat.chatInput.defaultText);
                Assert.IsType<OnlinePlayersDirectoryIndex>(chat.playerDirectory.view.data);
            }
        }

        [Fact]
        public void LinesGoToTheServerByTypeAndComeBackToTheSender() {
            using (var game = Alice())
            using (var bob = new Peer(game, "bob")) {
                Tap(game, "ChatButton");
                game.Run("set ChatDialog.chatInput.value hello all");
                game.Run("call ChatDialog.chatInput.Submit");
                // The tab-separated line reads kind, sender, target (empty for public chat) and
                // text, and is matched as the server relays it to bob.
                game.Until(() => bob.Got("CHAT\tUniverse\talice\t\thello all"));
                game.Until(() => Lines(Channel(ChatType.Universe)).Length == 1);
                // A submit clears the input once the line is sent.
                Assert.Equal("", chat.chatInput.value);

                // The Events tab sends as Sector; bob is elsewhere, so only alice gets it back.
                Tap(game, "EventsTab");
                game.Run("set ChatDialog.chatInput.value near");
                game.Run("call ChatDialog.chatInput.Submit");
                game.Until(() => Lines(Channel(ChatType.Sector)).Length == 1);
                Assert.Contains("alice: near", Lines(Channel(ChatType.Sector))[0]);

                // An empty submit comes before the private line.
                game.Run("call ChatDialog.chatInput.Submit");
                // A leading slash and a name turn the line into a private message to that player.
                game.Run("set ChatDialog.chatInput.value /bob psst");
                game.Run("call ChatDialog.chatInput.Submit");
                game.Until(() => bob.Got("CHAT\tPrivate\talice\tbob\tpsst"));
                // Checked after the private line arrives, which shows the earlier Sector line was
                // not relayed to bob.
                Assert.False(bob.Got("CHAT\tSector\talice\t\tnear"));
                Assert.Empty(UnityEngine.Engine.Exceptions);
            }
        }

        [Fact]
        public void LinesReachTheChannelsWhoseFilterShowsThemAndIgnoredPlayersAreDropped() {
            using (var game = new Game().AtLogin()) {
                // Set before login so the limits apply from the first line. With a maximum of 3
                // and a prune size of 2, the third line brings Universe down to one line, the
                // newest.
                chat.chatChannelMaxSize = 3;
                chat.chatChannelPruneSize = 2;
                game.CreateAccount("alice", "secret", "secret");
                game.Until(() => game.inMainScene);
                // With this flag on, Universe lines are also copied into the Server channel, hence
                // the single Server line.
                TibProxy.mySettings.Social.ServerChat.Chat.Universe = true;
                using (var bob = new Peer(game, "bob")) {
                    bob.Send("CHAT", "Universe", "one");
                    game.Until(() => Lines(Channel(ChatType.Universe)).Length == 1);
                    // The expected text carries the colour tag and the closing tags the formatter
                    // appends.
                    Assert.Equal("[ffffff]bob: one[-][-][-][-][/b][/i][/u][/s]", Lines(Channel(ChatType.Universe))[0]);
                    Assert.Single(Lines(Channel(ChatType.Server)));
                    Assert.Empty(Lines(Channel(ChatType.Sector)));
                    // The chat output label ends with fewer closing tags than the channel
                    // paragraph.
                    Assert.Equal("[ffffff]bob: one[-][-]", Game.Find<ChatEventListener>().chatOutput.textLabel.text);

                    bob.Send("CHAT", "Universe", "two");
                    bob.Send("CHAT", "Universe", "three");
                    game.Until(() => Lines(Channel(ChatType.Universe)).Length == 1 && Lines(Channel(ChatType.Universe))[0].Contains("three"));

                    // The entry is upper case while the sender is "bob", so the test relies on the
                    // ignore match not depending on case.
                    TibProxy.mySettings.Social.IgnoreList.Add(new StringFilter { Value = "BOB" });
                    bob.Send("CHAT", "Universe", "four");
                    bob.Send("CHAT", "Server", "five");
                    // bob's own echo proves the server handled the line. The 20 frames then give
                    // the client time to drop it before absence is asserted.
                    game.Until(() => bob.Got("CHAT\tServer\tbob\t\tfive"));
                    game.Frames(20);
                    Assert.DoesNotContain(Lines(Channel(ChatType.Server)), l => l.Contains("five"));
                }
            }
        }

        [Fact]
        public void PrivateConversationsGetATabEachAndReplyAddressesTheLastSender() {
            using (var game = Alice())
            using (var bob = new Peer(game, "bob"))
            using (var carl = new Peer(game, "carl")) {
                Tap(game, "ChatButton");
                carl.Send("PCHAT", "alice", "hi from carl");
                // Tabs are added one per sender, and the wait makes each message arrive in a known
                // order.
                game.Until(() => chat.privateChannels.view.data.Count == 1);
                bob.Send("PCHAT", "alice", "hi from bob");
                game.Until(() => chat.privateChannels.view.data.Count == 2);
                var tabs = chat.privateChannels.view.data.values.ToList();
                // Tabs are ordered by key, not by arrival: carl wrote first, but bob's tab comes
                // first.
                Assert.Equal(new[] { "bob", "carl" }, tabs.Select(t => t.key));
                // Cross-checks the tab labels as the scene dump prints them, quoted after ": ".
                Assert.Equal(new[] { "\"bob\"", "\"carl\"" }, game.Run("show").Split('\n')
                    .Where(l => l.Contains("PrivateChannelTab") && l.Contains(": ")).Select(l => l.Substring(l.IndexOf(": ") + 2)).OrderBy(l => l));

                Tap(game, "ReplyButton");
                // Reply addresses bob because he sent the last private message.
                Assert.Equal("/bob ", chat.chatInput.value);

                // "PrivateChannelTab002" is bob's tab here, which the next assertion confirms
                // against `tabs[0]`.
                game.Run("call PrivateChatChannelCell[PrivateChannelTab002].OnPress true");
                game.Run("call PrivateChatChannelCell[PrivateChannelTab002].OnPress false");
                Assert.Same(tabs[0].chatChannel, chat.currentChannel);
                Assert.Contains("bob: hi from bob", Lines(chat.currentChannel)[0]);
                game.Run("set ChatDialog.chatInput.value back at you");
                game.Run("call ChatDialog.chatInput.Submit");
                game.Until(() => bob.Got("CHAT\tPrivate\talice\tbob\tback at you"));
                game.Until(() => Lines(tabs[0].chatChannel).Length == 2);
                // alice's own reply is shown with a "To" prefix and lands at index 0, so the
                // newest line sits first in this channel.
                Assert.Contains("To bob: back at you", Lines(tabs[0].chatChannel)[0]);

                var output = new StringWriter();
                var stdout = Console.Out;
                // Console output is captured because the long press opens bob's leaderboard page,
                // and the engine logs that call to standard output. The `finally` block restores
                // the console even when the press throws.
                Console.SetOut(output);
                try {
                    // Only a press with no release, held for 60 frames, makes a long press.
                    game.Run("call PrivateChatChannelCell[PrivateChannelTab002].OnPress true");
                    game.Frames(60);
                }
                finally {
                    Console.SetOut(stdout);
                }
                Assert.Contains("OpenURL: http://www.game.example/Community/Leaderboards/?server=0&player=bob", output.ToString());

                game.Run("call PrivateChatChannelCell[PrivateChannelTab002].closeButton.OnPress true");
                game.Run("call PrivateChatChannelCell[PrivateChannelTab002].closeButton.OnPress false");
                // Closing a tab removes only that conversation and returns the dialog to the
                // Universe channel.
                Assert.Equal(new[] { "carl" }, chat.privateChannels.view.data.values.Select(t => t.key));
                Assert.Same(Channel(ChatType.Universe), chat.currentChannel);

                // A corporation's rank channel is a tab of its own.
                game.Run("set ChatDialog.chatInput.value :corp Pilots");
                game.Run("call ChatDialog.chatInput.Submit");
                game.Run("set ChatDialog.chatInput.value /-LEADERS- to the leaders");
                game.Run("call ChatDialog.chatInput.Submit");
                game.Until(() => chat.privateChannels.view.data.Count == 2);
                Assert.Equal(new[] { "-LEADERS-", "carl" }, chat.privateChannels.view.data.values.Select(t => t.key));
            }
        }

        [Fact]
        public void TheDirectoryListsOnlinePlayersAddressesThemAndAsksWho() {
            using (var game = Alice()) {
                Tap(game, "ChatButton");
                var directory = chat.playerDirectory.view;
                TibProxy.mySettings.Social.FriendList.Add(new StringFilter { Value = "bob" });
                using (var mod = new Peer(game, "Moderator"))
                using (var bob = new Peer(game, "bob")) {
                    // Three online players: alice, the moderator and bob.
                    game.Until(() => TibProxy.gameState.Players.Values.Count(p => p.Online) == 3);
                    game.Frames(2);
                    // Group headers come first (moderators, friends, then everyone online),
                    // followed by an alphabetical index starting at "A".
                    Assert.Equal(new[] { "- MODERATORS -", "Moderator", "- FRIENDS -", "bob", "- ONLINE -", "A" }, directory.data.values.Take(6).Select(v => v.text));
                    Assert.Equal(41, directory.data.Count);
                    Assert.Contains(Lines(Channel(ChatType.Event)), l => l.Contains("bob[-] is now online."));

                    // A friend is addressed from the groups too.
                    var cell = (PlayerDirectoryEntryCell)directory.data.values.ElementAt(3).mCellView;
                    EventDelegate.Execute(cell.onClick);
                    Assert.Equal("/bob ", chat.chatInput.value);

                    var b = directory.data.values.First(v => v.text == "B");
                    // Tapping a letter narrows the list to the groups plus that letter's heading
                    // and its players.
                    EventDelegate.Execute(((PlayerDirectoryEntryCell)b.mCellView).onClick);
                    game.Frames(2);
                    Assert.Equal(new[] { "- MODERATORS -", "Moderator", "- FRIENDS -", "bob", "B", "bob" }, directory.data.values.Select(v => v.text));

                    // A long press on a player asks the server who they are, and the answer
                    // appears in Universe as an online-in-sector line.
                    EventDelegate.Execute(cell.onLongPress);
                    game.Until(() => Lines(Channel(ChatType.Universe)).Any(l => l.Contains("bob is online in sector")));

                    game.Run("set ChatDialog.chatInput.value :corp Pilots");
                    game.Run("call ChatDialog.chatInput.Submit");
                    game.Until(() => TibProxy.gameState.MyPlayer.MyCorporation != null);
                    bob.Send("CHAT", "Universe", ":corp Pilots");
                    // bob joins the same corporation, and as a second member he is a recruit,
                    // shown under the corp tab's rank headers.
                    game.Until(() => TibProxy.gameState.Players.Values.Any(p => p.Name == "bob" && p.MyCorporation != null));
                    Tap(game, "CorpTab");
                    Assert.Equal(new[] { "- LEADERS -", "alice", "- RECRUITS -", "bob" }, directory.data.values.Skip(5).Select(v => v.text));
                    game.Run("set ChatDialog.chatInput.value to the corp");
                    game.Run("call ChatDialog.chatInput.Submit");
                    game.Until(() => bob.Got("CHAT\tCorp\talice\t\tto the corp"));
                    Tap(game, "UniverseTab");

                    // The sector tab shows who is there now, though nobody came online meanwhile.
                    game.scenes.server.MoveTo("bob", GameServer.EarthX + 1, GameServer.EarthY);
                    game.scenes.server.MoveTo("alice", GameServer.EarthX, GameServer.EarthY);
                    game.Until(() => TibProxy.gameState.Local.Values.Any(e => e.Title == "Earth"));
                    Func<string[]> sector = () => directory.data.values.Select(v => v.text).SkipWhile(t => t != "- SECTOR -").ToArray();
                    // The list is rebuilt when the tab is shown, so bob's later move shows only
                    // after the tab is left and tapped again.
                    Tap(game, "SectorTab");
                    Assert.Equal(new[] { "- SECTOR -", "alice" }, sector());
                    game.scenes.server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                    game.Until(() => TibProxy.gameState.Local.Values.Any(e => e.Title == "bob"));
                    Tap(game, "UniverseTab");
                    Tap(game, "SectorTab");
                    Assert.Equal(new[] { "- SECTOR -", "alice", "bob" }, sector());
                    Tap(game, "UniverseTab");
                }
                // Once both peers disconnect, the directory shrinks to three rows and bob is gone
                // from it.
                game.Until(() => directory.data.values.Count() == 3);
                Assert.DoesNotContain(directory.data.values, v => v.text == "bob");
                Assert.Empty(UnityEngine.Engine.Exceptions);
            }
        }

        [Fact]
        public void ALetterTappedAfterScrollingShowsThatLettersPlayers() {
            using (var game = Alice())
            using (var zed = new Peer(game, "zed")) {
                game.Until(() => TibProxy.gameState.Players.Values.Any(p => p.Name == "zed" && p.Online));
                Tap(game, "ChatButton");
                // Scrolls away from the top first, so the tap on "Z" must bring that letter's
                // players into view even though the list has been scrolled.
                game.Run("call PlayerDirectoryScrollView.Scroll -200");
                game.Frames(60);
                var z = chat.playerDirectory.view.data.values.First(v => v.text == "Z");
                EventDelegate.Execute(((PlayerDirectoryEntryCell)z.mCellView).onClick);
                game.Frames(2);
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<PlayerDirectoryEntryCell>(), c => c.gameObject.activeInHierarchy && c.label.text.Contains("zed"));
            }
        }

        [Fact]
        public void TheHelpOverlayShowsTheChatCommandsFile() {
            using (var game = Alice()) {
                Tap(game, "ChatButton");
                Tap(game, "HelpButton");
                var help = chat.chatHelpRoot.GetComponent<ChatHelpOverlay>();
                // Waits because the help text loads after the overlay opens.
                game.Until(() => help.content.text.StartsWith("Chat commands"));
                Assert.Equal(NGUIText.Alignment.Left, help.content.alignment);
                // The chat input stays in the scene dump but is hidden while help is shown.
                Assert.Contains("chatInput (hidden) [input]", game.Run("show"));

                Tap(game, "Background");
                // A background tap closes only the help overlay, not the chat.
                Assert.False(chat.chatHelpRoot.activeSelf);
                Assert.True(chat.isVisible);
            }
        }

        [Fact]
        public void TheHelpOverlayShowsTheFileOfItsKey() {
            using (var game = Alice()) {
                var help = chat.chatHelpRoot.GetComponent<ChatHelpOverlay>();
                // Changing the key before opening makes the overlay load that file instead of the
                // chat commands.
                help.webfileKey = "motd";
                Tap(game, "ChatButton");
                Tap(game, "HelpButton");
                game.Until(() => help.content.alignment == NGUIText.Alignment.Left && help.content.text != help.defaultMessage);
                Assert.StartsWith("Welcome, pilot.", help.content.text);
            }
        }

        [Fact]
        public void TheSideMenuHidesToWidenTheChatAndTheScalePopupOpensOverIt() {
            using (var game = Alice()) {
                Tap(game, "ChatButton");
                // The original right anchor is saved so the test can check that a second tap
                // restores it exactly.
                var right = chat.chatViewRoot.rightAnchor.absolute;
                Tap(game, "WidenButton");
                Assert.False(chat.sideMenuRoot.activeSelf);
                Assert.Equal(-6, chat.chatViewRoot.rightAnchor.absolute);
                Tap(game, "WidenButton");
                Assert.True(chat.sideMenuRoot.activeSelf);
                Assert.Equal(right, chat.chatViewRoot.rightAnchor.absolute);

                // The scale popup must take the next unused panel depth so it draws above the
                // chat, which stays open beneath it.
                var top = UIPanel.nextUnusedDepth;
                Tap(game, "ScaleButton");
                var scale = DialogManager.GetDialog<UnifiedScaleDialog>();
                Assert.True(scale.isVisible);
                Assert.True(chat.isVisible);
                Assert.Equal(top, scale.panel.depth);
                // The slider writes straight through to the chat's paragraph font size.
                scale.chatFontSizeSlider.value = 1f;
                Assert.Equal(30, chat.view.paragraphFontSize);
            }
        }

        [Fact]
        public void TheEventLogPinsChatLinesTrimsItsHistoryAndMovesForDialogs() {
            using (var game = Alice())
            using (var bob = new Peer(game, "bob")) {
                var log = EventLog.Instance.eventLogView;
                // One Universe line is followed by 12 Market lines, 13 in all, which forces the
                // log to trim while the first line stays pinned.
                bob.Send("CHAT", "Universe", "pinned");
                for (var i = 0; i < 12; i++) {
                    bob.Send("CHAT", "Market", "sale " + i);
                }
                // Trimmed lines leave the log in the frame that trims them.
                game.Until(() => {
                    // Runs on every waited frame: each entry cell still under the log must belong
                    // to a live data item, so trimmed cells must not linger.
                    Assert.All(log.GetComponentsInChildren<EventLogEntryCell>(), c => Assert.Contains(log.data.values, i => i.cellTransform == c.transform));
                    return log.data.Count >= 9 && log.data.values.First().isSticky && log.data.values.First().isBound;
                });
                Assert.Equal("pinned", ((ChatEventArgs)log.data.values.First().cellData).Text);
                Assert.Contains(log.data.values.First().cellTransform.name + ": \"[ffffff]bob: pinned", game.Run("show"));
                // Once its time is up, the pin is history, and later lines go above it.
                game.Frames(700);
                bob.Send("CHAT", "Market", "later");
                game.Until(() => ((ChatEventArgs)log.data.values.First().cellData).Text == "later");
                game.Frames(2);
                Assert.Equal(9, log.data.Count);

                var panel = log.panel;
                var depth = panel.depth;
                Tap(game, "ChatButton");
                // Opening chat raises the log panel and moves its top anchor. A press on the touch
                // area closes chat and moves it again, and the release restores the original
                // depth.
                Assert.Equal(50, panel.depth);
                Assert.Equal(-400, panel.topAnchor.absolute);
                game.Run("call UIEventTrigger[touch].OnPress true");
                Assert.False(chat.isVisible);
                Assert.Equal(-200, panel.topAnchor.absolute);
                game.Run("call UIEventTrigger[touch].OnPress false");
                Assert.Equal(depth, panel.depth);
                Assert.Equal(-10, panel.topAnchor.absolute);
            }
        }

        [Fact]
        public void AttacksHitsArrivalsDeparturesAndGainsAreGameEventsTheirFiltersHide() {
            using (var game = Alice())
            using (var bob = new Peer(game, "bob")) {
                var server = game.scenes.server;
                // A short cooldown lets the exchange of hits happen within the wait.
                server.attackCooldownMs = 50;
                server.MoveTo("alice", GameServer.EarthX, GameServer.EarthY);
                server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                game.Until(() => Shown("bob arrived.") == 1);
                server.MoveTo("bob", GameServer.EarthX + 1, GameServer.EarthY);
                game.Until(() => Shown("bob left.") == 1);

                // Both settings are turned off because `Shown` counts only lines present in both
                // views, and the count must stay at 1 after bob arrives again.
                TibProxy.mySettings.EventLog.Misc.Arrivals.Neutral = false;
                TibProxy.mySettings.Social.EventsChat.Misc.Arrivals.Neutral = false;
                server.MoveTo("bob", GameServer.EarthX, GameServer.EarthY);
                game.Until(() => TibProxy.gameState.Local.Values.Any(e => e.Title == "bob"));
                game.Frames(2);
                Assert.Equal(1, Shown("bob arrived."));

                game.Run("call NpcUnitCardCell.OnPress true");
                game.Run("call NpcUnitCardCell.OnPress false");
                // Pressing the NPC card starts the attack, and hits in both directions are
                // expected in both views.
                game.Until(() => Shown("alice Hit Pirate Scout for 10") > 0 && Shown("Pirate Scout Hit alice for 4") > 0);
                game.Until(() => Shown("You gained 50 XP.") == 1);
            }
        }
    }
}
