/*
 * Builds the game's three scenes in code and starts them. Start may launch the local game server,
 * then registers a builder method for each scene index and loads the boot scene. BuildBoot makes
 * the objects that carry a DontDestroyOnLoad component: the proxy, the managers, the persistent UI
 * root with every dialog prefab, and the sector map with its sprite atlas. BuildLogin and
 * BuildMain make UI for their own scenes and wire buttons to their windows through Key. The server
 * field is set in Start and read by BuildBoot for the port, and Stop ends the server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using PathologicalGames;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.Login;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using SceneManager = TheInfiniteBlack.Unity.SceneManager;

namespace Start {
    /// <summary>
    /// The game's three scenes built in code: boot (persistent objects and the map preload), login
    /// and main. Starts the server stand-in on loopback before the boot scene.
    /// </summary>
    public partial class Scenes {
        /// <summary>
        /// These are build indexes. Start registers each one with its builder, and Scene pairs the
        /// login and main indexes with their aliases for the SceneManager.
        /// </summary>
        public const int BootScene = 0;
        public const int LoginScene = 1;
        public const int MainScene = 2;

        /// <summary>
        /// The 38 map layers MapSector pushes, bottom to top.
        /// </summary>
        public static readonly string[] MapLayers = {
            "map_sector_black", "map_sector_grey", "map_sector_blue", "map_sector_orange", "map_sector_red",
            "map_border_grey", "map_border_blue", "map_border_red",
            "map_line_n", "map_line_ne", "map_line_e", "map_line_se", "map_line_s", "map_line_sw", "map_line_w", "map_line_nw",
            "map_line_n_on", "map_line_ne_on", "map_line_e_on", "map_line_se_on", "map_line_s_on", "map_line_sw_on", "map_line_w_on", "map_line_nw_on",
            "map_asteroid_darkmatter", "map_asteroid_ice", "map_asteroid_metal", "map_asteroid_radioactive", "map_asteroid_rock",
            "map_invasion_pirate", "map_invasion_wyrd", "map_invasion_heteroclite",
            "map_planet", "map_garrison", "map_starport", "map_engagement", "map_my_sector_a", "map_in_course_a",
        };

        public readonly StartSettings settings;
        /// <summary>
        /// Null unless Start launched it. BuildBoot then takes the port from it, and Stop checks
        /// it.
        /// </summary>
        public Server.GameServer server;

        public Scenes(StartSettings settings) {
            this.settings = settings;
        }

        /// <summary>
        /// Starts the server stand-in, registers the scenes and loads the boot scene.
        /// </summary>
        public void Start() {
            // An empty or null dataPath leaves Engine's persistent data path as it is.
            if (!string.IsNullOrEmpty(settings.dataPath)) {
                Engine.PersistentDataPath = settings.dataPath;
            }
            // In mock mode no server is launched, even when launchServer is set.
            if (settings.launchServer && !settings.mock) {
                server = new Server.GameServer(Path.Combine(Application.persistentDataPath, "server"));
                // IPAddress.Parse accepts only a numeric address and throws FormatException on a
                // host name, so serverHost must be an IP literal here.
                server.Start(IPAddress.Parse(settings.serverHost), settings.serverPort);
            }

            // Each scene index is tied to the method that builds it, and scene 0 is loaded only
            // after all three are registered.
            Engine.RegisterScene(BootScene, "Boot", BuildBoot);
            Engine.RegisterScene(LoginScene, "Login", BuildLogin);
            Engine.RegisterScene(MainScene, "Main", BuildMain);
            UnityEngine.SceneManagement.SceneManager.LoadScene(BootScene);
        }

        /// <summary>
        /// Does nothing when no server was launched.
        /// </summary>
        public void Stop() {
            if (server != null) {
                server.Stop();
            }
        }

        /// <summary>
        /// Example: WebFile("motd.txt") joins the project root, settings.webRoot and motd.txt into
        /// one path.
        /// </summary>
        private string WebFile(string name) {
            return Path.Combine(StartSettings.ProjectRoot(), settings.webRoot, name);
        }

        #region Boot

        private void BuildBoot() {
            var b = new Builder(true);

            Action<TibProxy> proxy = p => {
                p.serverHost = settings.serverHost;
                p.devServerHost = settings.devServerHost;
                // When a local server was launched its Port is used, otherwise the configured
                // port.
                p.serverPort = server != null ? server.Port : settings.serverPort;
                p.clientVersion = settings.clientVersion;
            };
            if (settings.mock) {
                // The same setup serves both proxy types. Passing an Action of TibProxy here
                // compiles only because MockTibProxy derives from TibProxy.
                b.Make<MockTibProxy>("TibProxy", null, proxy, typeof(DontDestroyOnLoad));
            }
            else {
                b.Make<TibProxy>("TibProxy", null, proxy, typeof(DontDestroyOnLoad));
            }

            b.Make<SceneManager>("SceneManager", null, m => {
                m.loginSceneAlias = "login";
                m.mainSceneAlias = "main";
                // These aliases match loginSceneAlias and mainSceneAlias above, and Scene ties
                // them to build indexes 1 and 2.
                m.sceneInfos = new List<SceneInfo> { Scene("login", LoginScene), Scene("main", MainScene) };
            }, typeof(DontDestroyOnLoad));

            b.Make<UIScaleManager>("UIScaleManager", null, null, typeof(DontDestroyOnLoad));

            b.Make<WebFileManager>("WebFileManager", null, w => {
                w.definedUriLocations["motd"] = WebFile("motd.txt");
                w.definedUriLocations["serverInfo"] = WebFile("serverInfo.txt");
                // The {0} and {1} placeholders are kept unformatted in the stored location.
                w.definedUriLocations["portraitResources"] = WebFile("portraits/{0}/{1}.png");
                w.definedUriLocations["chatCommands"] = WebFile("chatCommands.txt");
            }, typeof(DontDestroyOnLoad));

            // Every dialog prefab's manager and the UI camera hang under this root, which carries
            // UIPanel and DontDestroyOnLoad.
            var root = b.Make<SBUIRoot>("UI Root (Persistent)", null, null, typeof(UIPanel), typeof(DontDestroyOnLoad));
            var popup = b.Prefab<PopupMessageDialog>("PopupMessageDialog");
            var acceptDecline = b.Prefab<AcceptDeclineDialog>("AcceptDeclineDialog");
            var chat = ChatDialogPrefab(b);
            var waypoints = Waypoints(b);
            var pad = b.Prefab<OnScreenNumericPad>("OnScreenNumericPad");
            var purchases = BlackDollarPurchases(b);
            var blackDollarPopup = b.Prefab<BlackDollarPopupDialog>("BlackDollarPopupDialog", d => {
                d.messageText = b.Make<UILabel>("messageText", d.transform, l => l.text = "Buy BlackDollars");
            });
            BuildUICamera(b, root.transform);
            b.Make<DialogManager>("DialogManager", root.transform, d => {
                // ToArray forces the lazy dialog iterators, so the settings, item, entity, auction
                // and trade prefabs are built here. They come after the seven single prefabs and
                // keep this order.
                d.dialogPrefabs = new[] { popup.gameObject, acceptDecline.gameObject, purchases.gameObject, blackDollarPopup.gameObject, chat, waypoints.gameObject, pad.gameObject }.Concat(SettingsDialogs(b)).Concat(ItemDialogs(b)).Concat(EntityDialogs(b)).Concat(AuctionDialogs(b)).Concat(TradeDialogs(b)).ToArray();
            });

            b.Make<PortraitManager>("PortraitManager", null, p => {
                p.defaultCacheExpireTime = 300f;
                p.cacheDefinitions = new[] { Portraits(128), Portraits(256) };
            }, typeof(DontDestroyOnLoad));

            b.Make<SkyboxManager>("SkyboxManager", null, s => {
                // The style is set to SolidColor, yet both skybox materials are still made, from
                // shaders looked up by name.
                s.style = SkyboxManager.SkyboxStyle.SolidColor;
                s.normalSkyboxMaterial = new Material(Shader.Find("Skybox/Normal Space"));
                s.riftSkyboxMaterial = new Material(Shader.Find("Skybox/Rift Space"));
            }, typeof(DontDestroyOnLoad));

            // The map is built last, after the persistent UI.
            BuildMap(b);
        }

        /// <summary>
        /// The BlackDollar store dialog: one card per item, in the enum's order.
        /// </summary>
        private static BlackDollarPurchasesDialog BlackDollarPurchases(Builder b) {
            var dialog = b.Prefab<BlackDollarPurchasesDialog>("BlackDollarPurchasesDialog");
            var items = b.Make<BlackDollarPurchaseItemsView>("Items", dialog.transform);
            // One card per enum value. sortOrder copies the value's number, so the card order
            // follows the enum's numbering.
            foreach (BlackDollarItemCard.BlackDollarItemType type in Enum.GetValues(typeof(BlackDollarItemCard.BlackDollarItemType))) {
                b.Make<BlackDollarItemCard>(type.ToString(), items.transform, c => {
                    c.itemType = type;
                    c.sortOrder = (int)type;
                    c.activeColor = new Color(0f, 1f, 0f);
                    c.inactiveColor = Color.grey;
                });
            }
            return dialog;
        }

        private void BuildMap(Builder b) {
            var atlas = b.Make<UIAtlas>("MapAtlas", null, a => {
                // A blank 512 by 512 texture fits eight 64-pixel cells per row, and the 38 layers
                // fill five rows.
                a.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored")) { mainTexture = new Texture2D(512, 512) };
                for (var i = 0; i < MapLayers.Length; i++) {
                    // Example: index 26, map_asteroid_metal, gives x = (26 % 8) * 64 = 128 and y =
                    // (26 / 8) * 64 = 192.
                    a.spriteList.Add(new UISpriteData { name = MapLayers[i], x = (i % 8) * 64, y = (i / 8) * 64, width = 64, height = 64 });
                }
            }, typeof(DontDestroyOnLoad));

            var playerList = b.Prefab<SectorPlayerList>("SectorPlayerList", l => {
                l.friend = new Color(0.25f, 1f, 0.25f);
                l.neutral = Color.white;
                l.enemy = new Color(1f, 0.25f, 0.25f);
            });
            var countdown = b.Prefab<SectorCountdownTimer>("SectorCountdownTimer");

            var map = b.Make<SectorMap>("SectorMap", null, m => {
                // The SectorMapController is read from the map's own object, and the map and
                // controller are linked to each other both ways.
                var controller = m.GetComponent<SectorMapController>();
                controller.map = m;
                m.controller = controller;
                // The map's camera is an orthographic child of the map.
                var cam = new GameObject("MapCamera", typeof(Camera));
                cam.transform.SetParent(m.transform, false);
                cam.GetComponent<Camera>().orthographic = true;
                m.mapRoot = new GameObject("MapRoot");
                m.mapRoot.transform.SetParent(m.transform, false);
                // In front of the camera, which moves in the map's plane (z = 0) looking along +z.
                m.mapRoot.transform.localPosition = new Vector3(0, 0, 10);
                m.tileAtlas = atlas;
                // spriteSize 64 matches the cell size used in the atlas above.
                m.tileSize = 2;
                m.spriteSize = 64;
                m.mapLayers = MapLayers;
                m.playerListPrefab = playerList.transform;
                m.countdownTimerPrefab = countdown.transform;
            }, typeof(DontDestroyOnLoad));

            // Unlike the objects above, this loading root has no DontDestroyOnLoad component. Its
            // progress slider and load timer both watch the map.
            var loading = b.Make<SBUIRoot>("UI Root (Loading)", null, null, typeof(UIPanel));
            b.Make<MapLoadProgress>("MapLoadProgress", loading.transform, p => p.map = map, typeof(UISlider));
            b.Make<MapLoadTime>("MapLoadTime", loading.transform, t => t.map = map);
            // LayerMask 1 sets only bit 0, so EasyTouch is given layer 0 alone.
            b.Make<AddEasyTouchNGUICameras>("EasyTouch", null, e => e.forLayers = new LayerMask[] { 1 }, typeof(DontDestroyOnLoad));
        }

        /// <summary>
        /// The set-course dialog: X and Y fields and the set-course button (one toggle group), its
        /// keypad and cancel.
        /// </summary>
        private static WaypointsDialog Waypoints(Builder b) {
            return b.Prefab<WaypointsDialog>("WaypointsDialog", w => {
                // X, Y and the set-course button each carry a UIToggle, so the three can be
                // selected in turn.
                w.inputX = b.Make<UILabel>("inputX", w.transform, null, typeof(UIToggle));
                w.inputY = b.Make<UILabel>("inputY", w.transform, null, typeof(UIToggle));
                w.setCourseBtn = b.Make<SBUIButton>("setCourseBtn", w.transform, null, typeof(UIToggle), typeof(UILabel));
                w.setCourseBtn.GetComponent<UILabel>().text = "Set Course";
                foreach (var toggle in new Component[] { w.inputX, w.inputY, w.setCourseBtn }) {
                    // Group 10 makes the three toggles one radio set, and every change runs
                    // OnSelectedInputChanged.
                    toggle.GetComponent<UIToggle>().group = 10;
                    EventDelegate.Add(toggle.GetComponent<UIToggle>().onChange, w.OnSelectedInputChanged);
                }
                EventDelegate.Add(w.setCourseBtn.onClick, w.DoSetCourse);
                Key(b, w.transform, "cancel", "Cancel", w.DoCancel);
                EventDelegate.Callback[] keys = { w.OnKeypad_0, w.OnKeypad_1, w.OnKeypad_2, w.OnKeypad_3, w.OnKeypad_4,
                    w.OnKeypad_5, w.OnKeypad_6, w.OnKeypad_7, w.OnKeypad_8, w.OnKeypad_9 };
                // keys[i] is the handler for digit i, so key7 is labelled 7 and runs OnKeypad_7.
                for (var i = 0; i < keys.Length; i++) {
                    Key(b, w.transform, "key" + i, i.ToString(), keys[i]);
                }
            });
        }

        /// <summary>
        /// A labelled button whose tap runs the handler.
        /// </summary>
        private static SBUIButton Key(Builder b, Transform parent, string name, string text, EventDelegate.Callback onClick) {
            // The label goes on the button's own object, not a child. EventDelegate.Add appends
            // the handler to onClick.
            var key = b.Make<SBUIButton>(name, parent, null, typeof(UILabel));
            key.GetComponent<UILabel>().text = text;
            EventDelegate.Add(key.onClick, onClick);
            return key;
        }

        private static SceneInfo Scene(string alias, int buildIndex) {
            // scenePath is the alias itself. The build index goes into the private
            // _sceneBuildIndex field through Builder.SetPrivate.
            var info = new SceneInfo { sceneAlias = alias, scenePath = alias };
            Builder.SetPrivate(info, "_sceneBuildIndex", buildIndex);
            return info;
        }

        #endregion

        #region Login

        private void BuildLogin() {
            var b = new Builder(false);
            var root = b.Make<SBUIRoot>("UI Root", null, r => r.managedScale = true, typeof(UIPanel));
            b.Make<ServerInfo>("ServerInfo", root.transform);

            var login = Panel(b, root, "LoginPanel");
            // Wakes before the window, which clears its list when enabled.
            var characters = b.Make<UIScrollView>("CharacterScrollView", login.transform, null, typeof(UIPanel));
            var known = b.Make<KnownServerCharacters>("knownCharacters", characters.transform, k => {
                // Character cards share toggle group 2, so only one can be selected at a time.
                k.characterCardToggleGroup = 2;
                k.prefCharacterCard = b.Prefab<CharacterCell>("CharacterCell");
            });
            b.Make<LoginWindow>("LoginWindow", login.transform, w => {
                // The login window's five server toggles use group 1 and the create-account
                // window's use group 3, so a choice in one window does not clear the other.
                w.server0 = Server(b, w.transform, "server0", 1);
                w.server1 = Server(b, w.transform, "server1", 1);
                w.server2 = Server(b, w.transform, "server2", 1);
                w.server3 = Server(b, w.transform, "server3", 1);
                w.server4 = Server(b, w.transform, "server4", 1);
                w.knownCharacters = known;
            });

            var create = Panel(b, root, "CreateAccountPanel");
            b.Make<CreateAccountWindow>("CreateAccountWindow", create.transform, w => {
                w.server0 = Server(b, w.transform, "server0", 3);
                w.server1 = Server(b, w.transform, "server1", 3);
                w.server2 = Server(b, w.transform, "server2", 3);
                w.server3 = Server(b, w.transform, "server3", 3);
                w.server4 = Server(b, w.transform, "server4", 3);
            });

            var motd = Panel(b, root, "MotdPanel");
            // Only the MOTD panel starts active, and the helper gets it as its start window.
            motd.gameObject.SetActive(true);
            var helper = b.Make<UIWindowHelper>("UIWindowHelper", root.transform, h => h.startWindow = motd);
            b.Make<MotdWindow>("MotdWindow", motd.transform, w => {
                w.loginButton = b.Make<SBUIButton>("loginButton", w.transform, null, typeof(UILabel));
                w.loginButton.GetComponent<UILabel>().text = "Login";
                // The lambda captures helper and login, so a tap asks the helper to show the login
                // panel.
                EventDelegate.Add(w.loginButton.onClick, () => helper.Show(login));
            });
        }

        /// <summary>
        /// A login panel, inactive until UIWindow shows it.
        /// </summary>
        private static UIPanel Panel(Builder b, SBUIRoot root, string name) {
            var panel = b.Make<UIPanel>(name, root.transform);
            panel.gameObject.SetActive(false);
            return panel;
        }

        /// <summary>
        /// A server line's toggle; the login window's five share one toggle group.
        /// </summary>
        private static ServerSelectButton Server(Builder b, Transform parent, string name, int group) {
            return b.Make<ServerSelectButton>(name, parent, s => {
                s.GetComponent<UIToggle>().group = group;
                // Text stays white in every state except disabled, which is grey.
                s.fontColorNormal = s.fontColorHover = s.fontColorPressed = s.fontColorSelected = Color.white;
                s.fontColorDisabled = Color.grey;
            });
        }

        #endregion

        #region Main

        private void BuildMain() {
            var b = new Builder(false);
            var root = b.Make<SBUIRoot>("UI Root", null, r => r.managedScale = true, typeof(UIPanel));
            b.Make<UICamera>("Camera", root.transform, c => {
                // Tagged MainCamera so Camera.main returns it. It is orthographic with a size of
                // 1.
                c.gameObject.tag = "MainCamera";
                c.GetComponent<Camera>().orthographic = true;
                c.GetComponent<Camera>().orthographicSize = 1f;
            }, typeof(Camera));
            b.Make<CurrentSectorText>("CurrentSector", root.transform, t => {
                t.normalSpace = Color.white;
                t.riftSpace = new Color(0.6f, 0.2f, 1f);
            });
            b.Make<TibProxyDisconnect>("LogoutButton", root.transform, d => d.runOnClick = true, typeof(UIButton));
            BuildEntities(b, root);
            b.Make<InAppPurchaseManager>("InAppPurchaseManager", null);
            b.Make<SteamMicroTxnUi>("SteamPanel", root.transform, s => {
                // The Steam panel lists Steam as its only active distribution.
                s.GetComponent<ActiveDistributions>().activeDistributions = new List<DistributionType> { DistributionType.Steam };
            }, typeof(ActiveDistributions));
            BuildEventLog(b, root.transform);
            BuildHud(b, root);
            BuildSettingsWidgets(b, root.transform);
        }

        /// <summary>
        /// The map's HUD: readouts, status lines, move, zoom and jump buttons, the keyboard, the
        /// mouse wheel and the grid.
        /// </summary>
        private void BuildHud(Builder b, SBUIRoot root) {
            b.Make<FallthroughNGUIEventHandler>("UICamera Fallthrough", root.transform);
            b.Make<InfoBar>("InfoBar", root.transform);
            b.Make<TibPing>("Ping", root.transform);
            b.Make<FloatingStatusTextController>("FloatingStatus", root.transform);
            b.Make<MovementButton>("MoveButton", root.transform, m => {
                m.jumpReadyText = "Ready";
                m.jumpReadyCourseSetText = "Go";
                m.followModeText = "Following";
                m.courseNeededText = "Set a course first: tap the map or hold this button.";
                // The normal, course-plotted and following states share the same light and dark
                // colours.
                m.normalLight = m.coursePlottedLight = m.followingLight = Color.white;
                m.normalDark = m.coursePlottedDark = m.followingDark = Color.grey;
                m.backgroundAlpha = 0.5f;
            });
            // The button names come from the enum: ZoomIn, ZoomOut and ZoomCenterMap, labelled +,
            // - and Center.
            var zoom = new[] { MapZoomButton.ZoomType.In, MapZoomButton.ZoomType.Out, MapZoomButton.ZoomType.CenterMap };
            foreach (var type in zoom) {
                b.Make<MapZoomButton>("Zoom" + type, root.transform, z => z.type = type, typeof(UILabel))
                    .GetComponent<UILabel>().text = type == MapZoomButton.ZoomType.In ? "+" : type == MapZoomButton.ZoomType.Out ? "-" : "Center";
            }
            // The rift, course and chat keys below all run methods of this one window instance.
            var window = b.Make<mainGameWindow>("mainGameWindow", root.transform);
            Key(b, root.transform, "RiftViewButton", "Rift", window.ToggleRiftView);
            Key(b, root.transform, "SetCourseButton", "Course", window.ShowSetCourseDialog);
            Key(b, root.transform, "ChatButton", "Chat", window.ShowChatClient);
            var jumps = b.Make<Transform>("JumpButtons", root.transform);
            // Example: Rift gives an object named RiftJump with the label Rift Jump.
            foreach (var type in new[] { TibButtonBuyJump.JumpType.Earth, TibButtonBuyJump.JumpType.Rift, TibButtonBuyJump.JumpType.Corp }) {
                b.Make<TibButtonBuyJump>(type + "Jump", jumps, j => j.jumpType = type, typeof(UILabel))
                    .GetComponent<UILabel>().text = type + " Jump";
            }
            // The jump timer shares the JumpButtons parent with the three jump buttons.
            b.Make<TibJumpTimer>("JumpTimer", jumps);
            // The lists of the sector hide while the map is dragged.
            var panels = b.Make<Transform>("Panels", root.transform);
            // Both events are created here, then each gets one listener that turns the Panels
            // object off or on.
            b.Make<TriggerOnMapScroll>("TriggerOnMapScroll", root.transform, t => {
                t.onMapScrollStart = new UnityEngine.Events.UnityEvent();
                t.onMapScrollStart.AddListener(() => panels.gameObject.SetActive(false));
                t.onMapScrollEnd = new UnityEngine.Events.UnityEvent();
                t.onMapScrollEnd.AddListener(() => panels.gameObject.SetActive(true));
            });
            // The whole JumpButtons group, timer included, is handed over with a 10-frame delay.
            b.Make<ActivateAfterDelay>("ActivateAfterDelay", root.transform, a => {
                a.targets = new[] { jumps.gameObject };
                a.delayFrames = 10;
            });
            // Made without a parent. Its map zoom delta is 0.5.
            b.Make<KeyboardMapController>("KeyboardMapController", null, k => k.mapZoomDelta = 0.5f);
            BuildGrid(b);
        }

        /// <summary>
        /// Grid lines on the map: line prefabs with a renderer and a label prefab with a text mesh.
        /// </summary>
        private static void BuildGrid(Builder b) {
            // A single text prefab is shared by both line prefabs.
            var text = b.Prefab<TextMesh>("GridText", null, typeof(MeshRenderer));
            var xLine = b.Prefab<GridLine>("GridLineX", g => g.prefText = text.gameObject, typeof(LineRenderer));
            var yLine = b.Prefab<GridLine>("GridLineY", g => g.prefText = text.gameObject, typeof(LineRenderer));
            foreach (var line in new[] { xLine, yLine }) {
                // Once both prefabs exist, each gets its own LineRenderer reference and an empty
                // text list.
                line.lineRenderer = line.GetComponent<LineRenderer>();
                line.text = new List<TextMesh>();
            }
            b.Make<MapGrid>("MapGrid", null, g => {
                g.prefXline = xLine.gameObject;
                g.prefYline = yLine.gameObject;
                // Reads SectorMap.Instance at build time, so a SectorMap must already exist when
                // the main scene is built. The one BuildMap makes has tileSize 2.
                g.tileSizeMultiplier = SectorMap.Instance.tileSize;
                g.lines = new List<GridLine>();
            });
        }

        #endregion
    }
}
