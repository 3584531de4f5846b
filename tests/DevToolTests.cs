/*
 * Runs the developer tester components inside a live game session and checks what they visibly do.
 * Most tests start from Mock, which boots with the mock setting and logs in with no server. They
 * then drive objects through game.Run console commands: add attaches a component, set assigns a
 * field, call invokes a method, and show returns the scene as path lines for assertions to search.
 * Game.Find fetches an added component so its fields can be read directly. Most tests end by
 * asserting Engine.Exceptions is empty, so any exception Engine records during the testers fails
 * the test.
 */
using System;
using System.IO;
using System.Linq;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using Xunit;

namespace Tests {
    /// <summary>
    /// The offline mock game and the developer tools, dropped into the running scene with the
    /// start's add line.
    /// </summary>
    public class DevToolTests {
        /// <summary>
        /// The boot scene with MockTibProxy, logged in with no server.
        /// </summary>
        private static Game Mock() {
            // The callback sets settings.mock on the start settings, so the scenes hold no server;
            // Until then blocks until the main scene is loaded, so callers find its objects ready.
            var game = new Game(null, s => s.settings.mock = true).AtLogin();
            game.Login("pilot", "secret");
            game.Until(() => game.inMainScene);
            return game;
        }

        [Fact]
        public void TheMockGameShowsTheTestersEntitiesAndChat() {
            using (var game = Mock()) {
                // Even with no server in the scenes, the login name reaches the game state through
                // the proxy.
                Assert.Null(game.scenes.server);
                Assert.Equal("pilot", TibProxy.gameState.MyPlayer.Name);
                game.Run("add PooledEntityListTester");
                // The tester is wired to the EntityLists object before its Add calls, which then
                // place cards in that object's list A.
                game.Run("set PooledEntityListTester.listManager EntityLists");
                game.Run("call PooledEntityListTester.AddLocalNpc");
                game.Run("call PooledEntityListTester.AddLocalAsteroid");
                game.Run("call PooledEntityListTester.AddLocalPlayerShip");
                // A few frames let the lists lay out their cells before show is read.
                game.Frames(3);
                var show = game.Run("show");
                // Cards are named by kind plus a running three-digit index, so the six entries run
                // 001 to 006 and countA must agree.
                foreach (var card in new[] { "ShipCard001", "CargoCard002", "CargoCard003", "NpcCard004", "AsteroidCard005", "ShipCard006" }) {
                    Assert.Contains("EntityLists/ListA/" + card, show);
                }
                Assert.Equal(6, Game.Find<PooledEntityListTester>().countA);

                ChatEventArgs chat = null;
                // The handler is attached before the chat tester sends, so the chat event it
                // raises is captured and its sender checked below.
                TibProxy.Instance.onChatEvent += (s, e) => chat = e;
                game.Run("add TestChatDialog");
                game.Run("call TestChatDialog.AddNonLocalFriend");
                game.Run("call TestChatDialog.SendSingleChatEvent");
                // The friend added by AddNonLocalFriend is the last player in the game state, so
                // its name is read back rather than assumed.
                var friend = TibProxy.gameState.Players.Values.Last().Name;
                Assert.Contains("EventLogEntry001: \"[40ff40]" + friend + "[-] is now online.", game.Run("show"));
                Assert.Equal("sender", chat.Sender);
                // Pressing and releasing the chat button opens the chat dialog, whose player
                // directory must list the friend.
                game.Run("call SBUIButton[ChatButton].OnPress true");
                game.Run("call SBUIButton[ChatButton].OnPress false");
                Assert.Contains(DialogManager.GetDialog<ChatDialog>().playerDirectory.view.data.values, v => v.text == friend);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void TheMockGameKeepsTheChosenServer() {
            using (var game = new Game(null, s => s.settings.mock = true).AtLogin()) {
                // Login's third argument picks the server, and the proxy keeps it as serverId even
                // though nothing connects.
                game.Login("pilot", "secret", 1);
                game.Until(() => game.inMainScene);
                Assert.Equal(1, TibProxy.Instance.serverId);
            }
        }

        [Fact]
        public void TheProxyTesterLogsInAndDisconnects() {
            // Without the mock setting the game runs with its server, so an account is created,
            // logged in and then disconnected, which leaves the login screen for the tester.
            using (var game = new Game().AtLogin()) {
                game.CreateAccount("TestPilot", "secret", "secret");
                game.Until(() => game.inMainScene);
                game.Run("call TibProxyDisconnect.Disconnect");
                game.AtLogin();

                game.Run("add TibProxyTester");
                // TibProxyTester is pointed at the live TibProxy and given the password; setting
                // execute runs its current command, which here must log in as the account just
                // created.
                game.Run("set TibProxyTester.proxy TibProxy");
                game.Run("set TibProxyTester.userPassword secret");
                game.Run("set TibProxyTester.execute true");
                game.Until(() => TibProxy.gameState.IsLoggedIn);
                Assert.Equal("TestPilot", TibProxy.gameState.MyPlayer.Name);
                // No server was picked in this login, so serverId stays 0.
                Assert.Equal(0, TibProxy.Instance.serverId);

                // Switching the command to Disconnect and executing again must drop the session
                // back to the login screen.
                game.Run("set TibProxyTester.command Disconnect");
                game.Run("set TibProxyTester.execute true");
                game.AtLogin();
                Assert.False(TibProxy.gameState.IsLoggedIn);
            }
        }

        [Fact]
        public void TheDialogTestersOpenAndCloseDialogs() {
            using (var game = Mock()) {
                game.Run("add TestDialogManager");
                // Each Show is checked through the dialog's active state, and CloseAllDialogs must
                // close the chat dialog as well.
                game.Run("call TestDialogManager.ShowSystemDialog");
                Assert.True(DialogManager.GetDialog<SystemDialog>().gameObject.activeInHierarchy);
                game.Run("call TestDialogManager.CloseSystemDialog");
                Assert.False(DialogManager.GetDialog<SystemDialog>().gameObject.activeInHierarchy);
                game.Run("call TestDialogManager.ShowChatDialog");
                Assert.True(DialogManager.GetDialog<ChatDialog>().gameObject.activeInHierarchy);
                game.Run("call TestDialogManager.CloseAllDialogs");
                Assert.False(DialogManager.GetDialog<ChatDialog>().gameObject.activeInHierarchy);

                // DialogTester only needs a dialog reference; showing SystemDialog through it must
                // not raise an exception.
                game.Run("add DialogTester");
                game.Run("set DialogTester.testDialog SystemDialog");
                game.Run("call DialogTester.ShowDialog");
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void TheMapTestersComputeBuildAndLog() {
            using (var game = Mock()) {
                game.Run("add MapCalculator");
                // The four sizes are set one at a time, and the bounds width of 958 is what
                // MapCalculator derives from these settings.
                game.Run("set MapCalculator.sectorWidth 10");
                game.Run("set MapCalculator.sectorHeight 10");
                game.Run("set MapCalculator.connectorLength 2");
                game.Run("set MapCalculator.mapSize 80");
                Assert.Equal(958f, Game.Find<MapCalculator>().mapBounds.width);

                game.Run("add ChildCount");
                // The UILabel is added under the ChildCount object, so once updateChildCount is
                // set the counted children come to 1.
                game.Run("add UILabel ChildCount");
                game.Run("set ChildCount.updateChildCount true");
                Assert.Equal(1, Game.Find<TheInfiniteBlack.Unity.Entities.ChildCount>().transChildCount);

                game.Run("add SectorGeometryTester");
                var geometry = Game.Find<SectorGeometryTester>();
                // The layer list starts empty, so the names set next are the only layers BuildMap
                // sees.
                Assert.Empty(geometry.orderedLayers);
                game.Run("set SectorGeometryTester.orderedLayers map_sector_blue,map_planet");
                game.Run("set SectorGeometryTester.visibleLayers map_sector_blue,map_planet");
                game.Run("set SectorGeometryTester.atlas MapAtlas");
                // A map of size 4 with a section size of 2 must produce four MapSection children.
                game.Run("set SectorGeometryTester.mapSize 4");
                game.Run("set SectorGeometryTester.sectionSize 2");
                game.Run("set SectorGeometryTester.tileSize 2");
                game.Run("set SectorGeometryTester.spriteSize 64");
                game.Run("call SectorGeometryTester.BuildMap");
                Assert.Equal(4, geometry.GetComponentsInChildren<MapSection>().Length);
                game.Run("call SectorGeometryTester.DrawMap");
                // The expected 32 is checked both as the vertex count and as the number of
                // distinct triangle indices, so no built vertex is left undrawn.
                Assert.Equal(2 * 2 * 2 * 4, geometry.GetComponent<MeshFilter>().mesh.vertices.Length);
                // Every layer's quad of the section's four sectors is drawn.
                Assert.Equal(2 * 2 * 2 * 4, geometry.GetComponent<MeshFilter>().mesh.triangles.Distinct().Count());

                var log = new StringWriter();
                var stderr = Console.Error;
                // TestScriptExecutionOrder reports lifecycle calls on stderr, so stderr goes to a
                // StringWriter while it runs and is restored in finally even if a command throws.
                Console.SetError(log);
                try {
                    game.Run("add TestScriptExecutionOrder");
                    game.Run("call TestScriptExecutionOrder.AddEchoComponent");
                    game.Run("call TestScriptExecutionOrder.DisableGameObject");
                    game.Run("call TestScriptExecutionOrder.ResetTest");
                }
                finally {
                    Console.SetError(stderr);
                }
                // Only lines starting with empty child are kept, and their third space-separated
                // word is taken: the line empty child TestComponentEvents.Awake() yields
                // TestComponentEvents.Awake().
                var order = log.ToString().Split('\n').Where(l => l.StartsWith("empty child")).Select(l => l.Split(' ')[2]).ToArray();
                // The five callbacks must appear in Unity's lifecycle order, from Awake through
                // OnDestroy.
                Assert.Equal(new[] { "TestComponentEvents.Awake()", "TestComponentEvents.OnEnable()", "TestComponentEvents.Start()", "TestComponentEvents.OnDisable()", "TestComponentEvents.OnDestroy()" }, order);
                Assert.Empty(Engine.Exceptions);
            }
        }

        [Fact]
        public void TheUiTestersDoWhatTheySetOutTo() {
            using (var game = Mock()) {
                // SWPSDrag is placed under the UI Root object, and its starting position is kept
                // for comparison.
                game.Run("add SWPSDrag UI Root");
                var drag = Game.Find<SWPSDrag>();
                var start = drag.transform.position;
                // A press followed by drags from 0,0 to 640,0 must move the drag target to the
                // right of the start.
                game.Run("call SWPSDrag.OnPress true");
                game.Run("call SWPSDrag.OnDrag 0,0");
                game.Run("call SWPSDrag.OnDrag 640,0");
                Assert.True(drag.targetPos.x > start.x);
                // After five frames the object has moved right but not past the target, so it
                // follows the target over time rather than jumping beyond it.
                game.Frames(5);
                Assert.True(drag.transform.position.x > start.x && drag.transform.position.x <= drag.targetPos.x);

                game.Run("add EventLogScrollViewTester");
                // The event log tester writes into eventLogView using the EventLogEntry prefab;
                // after it adds a chat line an entry must appear, and the type it adds is Galaxy.
                game.Run("set EventLogScrollViewTester.scrollView eventLogView");
                game.Run("set EventLogScrollViewTester.prefEventLogEntry EventLogEntry");
                game.Run("set EventLogScrollViewTester.chatLine1 hello");
                game.Run("call EventLogScrollViewTester.OnAddChatEvent");
                Assert.Contains("EventLogEntry001: \"", game.Run("show"));
                Assert.Equal(ChatType.Galaxy, Game.Find<EventLogScrollViewTester>().chatTypeToAdd);

                game.Run("add UISwitchControl");
                game.Run("add UISwitchControlTest");
                game.Run("set UISwitchControlTest.testObject UISwitchControl");
                // Setting value on the test object takes effect after one frame, by which time the
                // switch is on and the callback has run exactly once.
                game.Run("set UISwitchControlTest.value true");
                game.Frames(1);
                Assert.True(Game.Find<UISwitchControlTest>().testObject.value);
                Assert.Equal("called 1 times", Game.Find<UISwitchControlTest>().callbackResult);

                // A fresh label and text list are built here and shared by the next three testers,
                // which all write into this one list.
                game.Run("add UILabel");
                game.Run("add UITextList");
                game.Run("set UITextList.textLabel UILabel");
                game.Run("add UITextListTest");
                game.Run("set UITextListTest.list UITextList");
                game.Run("set UITextListTest.text hello");
                game.Run("set UITextListTest.execute true");
                game.Frames(1);
                Assert.Equal("hello", Game.Find<UITextListTest>().list.textLabel.text);
                game.Run("add TouchTester");
                // TouchTester writes its drag info into the same text list, and the label must end
                // with SWPSDrag, the object added at the start of this test.
                game.Run("set TouchTester.touchInfoOutput UITextList");
                game.Run("call TouchTester.OnDragStart");
                Assert.EndsWith(" - SWPSDrag", Game.Find<UITextListTest>().list.textLabel.text);

                game.Run("add SerializationTest");
                // With a single user info entry, a, the serialized output must contain an empty
                // UserInfo element.
                game.Run("set SerializationTest.userInfos a");
                game.Run("set SerializationTest.output UITextList");
                game.Run("set SerializationTest.execute true");
                game.Frames(1);
                Assert.Contains("<UserInfo />", Game.Find<SerializationTest>().output.textLabel.text);

                game.Run("add MemoryUsage");
                // MemoryUsage writes into the UILabel; after 70 frames the text must be a whole
                // number with commas every three digits, such as 1,234,567.
                game.Run("set MemoryUsage.monoUsedSize UILabel");
                game.Frames(70);
                Assert.Matches(@"^\d{1,3}(,\d{3})*$", Game.Find<MemoryUsage>().monoUsedSize.text);

                game.Run("add TestDataBindingChatfilter");
                game.Run("set TestDataBindingChatfilter.testObject chatFilters");
                game.Run("set TestDataBindingChatfilter.alertValue true");
                // executeCommand runs whichever command is set, so it is set once before and once
                // after choosing BindData; afterwards the alert switch must hold the alertValue of
                // true.
                game.Run("set TestDataBindingChatfilter.executeCommand true");
                game.Run("set TestDataBindingChatfilter.command BindData");
                game.Run("set TestDataBindingChatfilter.executeCommand true");
                Assert.True(Game.Find<TestDataBindingChatfilter>().testObject.alertSwitch.value);

                game.Run("add DebugMovement");
                // A touch start at 100,200 followed by a swipe to 150,200 must be recorded as the
                // start touch and give rightward momentum.
                game.Run("call EasyTouch.Raise On_TouchStart 100 200 1 0");
                game.Run("call EasyTouch.Raise On_Swipe 150 200 1 0");
                Assert.Equal(new Vector2(100, 200), Game.Find<DebugMovement>().startTouch.touchPosition);
                Assert.True(Game.Find<DebugMovement>().momentum.x > 0);
                // The swipe is the move from where the touch started; the times run from the last event and the start.
                game.Run("frames 5");
                // The second swipe ends at 130,240, which is 30 and 40 from the start at 100,200,
                // so the vector is (30,40) and its length 50; the two times are compared to four
                // decimal places.
                game.Run("call EasyTouch.Raise On_Swipe 130 240 1 0");
                var swipe = Game.Find<DebugMovement>().swipe;
                Assert.Equal(new Vector2(30, 40), swipe.swipeVector);
                Assert.Equal(50f, swipe.swipeLength);
                Assert.Equal(6 / 30f, swipe.deltaTime, 4);
                Assert.Equal(7 / 30f, swipe.actionTime, 4);

                game.Run("add BreakPreafabConnection");
                game.Frames(1);
                // After one frame no BreakPreafabConnection remains, even among inactive objects,
                // so the component removes itself once it has run.
                Assert.Null(UnityEngine.Object.FindObjectsOfType<BreakPreafabConnection>(true).FirstOrDefault());
                Assert.Empty(Engine.Exceptions);

                // The menu builders (editor tools), with the prefabs and lists the inspector holds. A
                // detail selector copied in play mode wakes before it has its group (and logs that).
                var prefabs = new GameObject("MenuPrefabs");
                // The prefab root is inactive, so components built under it do not wake until the
                // menus copy them.
                prefabs.SetActive(false);
                // The selector carries a sprite and a toggle, and the toggle's active sprite is
                // set to that sprite, so it can serve as the menu's detail selector prefab.
                var selector = Child<UISettingsDetailSelector>(prefabs, "Selector", typeof(UISprite), typeof(UIToggle));
                selector.label = Child<UILabel>(selector.gameObject, "label");
                selector.GetComponent<UIToggle>().activeSprite = selector.GetComponent<UISprite>();
                // The group prefab gets its heading label, heading toggle and selector root as
                // children, filling each field the menu reads.
                var group = Child<UISettingsGroup>(prefabs, "Group", typeof(UISprite));
                group.headingLabel = Child<UILabel>(group.gameObject, "heading");
                group.headingToggle = Child<UIToggle>(group.gameObject, "toggle", typeof(UISprite));
                group.headingToggle.activeSprite = group.headingToggle.GetComponent<UISprite>();
                group.detailSelectorRoot = Child<Transform>(group.gameObject, "selectors").gameObject;
                // The menu is added together with a UITable, and its own object serves as the root
                // the built groups go under.
                game.Run("add UISettingsMenu,UITable");
                var menu = Game.Find<UISettingsMenu>();
                menu.optionsRoot = menu.gameObject;
                menu.settingsGroupPrefab = group;
                menu.detailSelectorPrefab = selector;
                menu.settingGroupInfos = new[] { Group("Video", 1, "b", "a"), Group("Audio", 0, "c", "d") };
                game.Run("call UISettingsMenu.BuildMenu");
                // Groups come out in sort order, each named order - heading, so Audio at 0
                // precedes Video at 1; within each group the selectors are ordered too, giving c,
                // d under Audio and then a, b under Video.
                Assert.Equal(new[] { "0 - Audio", "1 - Video" }, menu.GetComponentsInChildren<UISettingsGroup>().Select(g => g.name));
                Assert.Equal(new[] { "0 - c", "1 - d", "0 - a", "1 - b" }, menu.GetComponentsInChildren<UISettingsDetailSelector>().Select(d => d.name).ToArray());

                // The filter group gets a switch prefab with a label, a table for its options and
                // a heading label.
                var toggle = Child<UISwitchControl>(prefabs, "Switch");
                toggle.controlLabel = Child<UILabel>(toggle.gameObject, "label");
                game.Run("add UIToggleFilterGroup");
                var filters = Game.Find<UIToggleFilterGroup>();
                filters.optionsRoot = Child<UITable>(filters.gameObject, "options");
                filters.headingLabel = Child<UILabel>(filters.gameObject, "heading");
                filters.togglePrefab = toggle.gameObject;
                // Setting filters to a,b creates a list of two entries, whose fields are then set
                // by index.
                game.Run("set UIToggleFilterGroup.filters a,b");
                game.Run("set UIToggleFilterGroup.filters.0.label Pirates");
                game.Run("set UIToggleFilterGroup.filters.0.sortOrder 1");
                game.Run("set UIToggleFilterGroup.filters.1.label Ships");
                game.Run("set UIToggleFilterGroup.filters.1.initialState true");
                game.Run("set UIToggleFilterGroup.update true");
                // Ships, left at its default sort order, comes before Pirates at 1; Ships alone
                // was given initialState true, so its toggle is on.
                Assert.Equal(new[] { "0 - Ships", "1 - Pirates" }, filters.GetComponentsInChildren<UISwitchControl>().Select(c => c.name).ToArray());
                Assert.True(filters.filters[1].toggle.value);
            }
        }

        /// <summary>
        /// Creates an object with the given name under parent, keeping its local transform, adds
        /// the extra components and then T. Every GameObject already has a Transform and cannot
        /// take a second one, so when T is Transform the existing one is returned.
        /// </summary>
        private static T Child<T>(GameObject parent, string name, params Type[] extra) where T : Component {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (var t in extra) {
                go.AddComponent(t);
            }
            return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
        }

        /// <summary>
        /// Builds a settings group whose selectors get sort order 0 for a and c and 1 for any other
        /// text: Group(Video, 1, b, a) gives b at 1 and a at 0, so a is placed first.
        /// </summary>
        private static SettingsGroupInfo Group(string heading, int sortOrder, params string[] selectors) {
            return new SettingsGroupInfo { headingText = heading, sortOrder = sortOrder, detailSelectors = selectors.Select(text => new DetailSelectorInfo { text = text, sortOrder = text == "a" || text == "c" ? 0 : 1 }).ToArray() };
        }
    }
}
