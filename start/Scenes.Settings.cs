/*
 * Builds the settings UI in code: the settings window with its menus and pages, the system, screen
 * info, scale and slider dialogs, the UI camera and the main scene's small widgets. Menu groups
 * hold options that show or hide their pages. The filter pages form a sub-menu whose options
 * rebind the shared filter view model when selected. Helpers such as Button, Tab and MenuOption
 * keep the captions and groups the same everywhere. The toggle groups 30 to 33 keep each set of
 * tabs exclusive within itself. Some wiring reads objects made earlier, so the order of steps
 * matters.
 */
using System;
using System.Collections.Generic;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.SettingsUI;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace Start {
    /// <summary>
    /// The settings window, the small dialogs and the widgets, as their prefabs hold them. Taps
    /// are wired as a prefab's callbacks are: to a script's method.
    /// </summary>
    public partial class Scenes {
        #region Dialogs

        /// <summary>
        /// The dialog prefabs of the settings: DialogManager makes the dialogs from them.
        /// </summary>
        private IEnumerable<GameObject> SettingsDialogs(Builder b) {
            // The settings window is yielded first, ahead of the dialogs that open it.
            yield return SettingsWindow(b).gameObject;
            // Each button's caption is its name without "Button", for example "Settings".
            yield return b.Prefab<SystemDialog>("SystemDialogPrefab", d => {
                var t = d.transform;
                Button(b, t, "SettingsButton", d.ShowSettingsDialog);
                Button(b, t, "BlackDollarsButton", d.BuyBlackDollars);
                Button(b, t, "ArmoryButton", d.OpenArmory);
                Button(b, t, "TutorialButton", d.OpenTutorial);
                Button(b, t, "ForumsButton", d.OpenForums);
                Button(b, t, "WikiButton", d.OpenWiki);
                Button(b, t, "ExitButton", d.ExitGame);
                Button(b, t, "LogOffButton", d.ExitToMOTD);
                Button(b, t, "CloseButton", d.Hide);
            }, typeof(UIPanel)).gameObject;
            // A null callback gives the screen info dialog only its UIPanel.
            yield return b.Prefab<ScreenInfoDialog>("ScreenInfoDialogPrefab", null, typeof(UIPanel)).gameObject;
            yield return b.Prefab<UIScreenScaleControl>("UIScreenScaleControlPrefab", d => {
                d.uiMultiplierSlider = b.Make<UISlider>("slider", d.transform);
                // Every slider change calls OnSliderChange on the scale control.
                EventDelegate.Add(d.uiMultiplierSlider.onChange, d.OnSliderChange);
            }, typeof(UIPanel)).gameObject;
            yield return b.Prefab<UnifiedScaleDialog>("UnifiedScaleDialogPrefab", d => {
                // The alias "ui" matches the UI scaler's alias in BuildUICamera, and "entityList"
                // matches the entity list scaler's, so these strings must stay equal.
                d.uiScalerAlias = "ui";
                d.entityListScalerAlias = "entityList";
                // Each default lies inside its range: chat 20 within 10 to 30, the event log 16
                // within 10 to 24.
                d.defaultChatFontSize = 20;
                d.minChatFontSize = 10;
                d.maxChatFontSize = 30;
                d.defaultEventLogFontSize = 16;
                d.minEventLogFontSize = 10;
                d.maxEventLogFontSize = 24;
                Button(b, d.transform, "UiScaleDefaultButton", d.OnUiScaleDefaultClicked);
                Button(b, d.transform, "EntityListScaleDefaultButton", d.OnEntityListScaleDefaultClicked);
                Button(b, d.transform, "ChatFontSizeDefaultButton", d.OnChatFontSizeDefaultClicked);
                Button(b, d.transform, "EventLogFontSizeDefaultButton", d.OnEventLogFontSizeDefaultClicked);
                Button(b, d.transform, "CloseButton", d.Hide);
            }, typeof(UIPanel)).gameObject;
        }

        private SettingsWindow SettingsWindow(Builder b) {
            // The window carries a UIPanel and a UIToggle. The toggle is the one whose change
            // opens the general tab.
            return b.Prefab<SettingsWindow>("SettingsWindowPrefab", w => {
                var t = w.transform;
                // Both tabs join toggle group 30, so only one of them is open at a time.
                var general = MenuGroup(b, t, "GeneralTab");
                var social = MenuGroup(b, t, "SocialTab");
                w.defaultTab = general.GetComponent<UIToggle>();
                // startsActive makes the general tab's toggle start switched on.
                w.defaultTab.startsActive = true;
                // The window's own toggle, turned on when it first shows, opens the default tab.
                EventDelegate.Add(w.GetComponent<UIToggle>().onChange, general.OnToggleChanged);

                // The system page's data context is the SystemSettingsViewModel added beside it.
                var system = b.Make<ListMenuOptionSystem>("SystemPage", t, p => {
                    p.window = w;
                    p.dataContext = p.GetComponent<SystemSettingsViewModel>();
                }, typeof(SystemSettingsViewModel));
                MenuOption(b, general, "SystemOption", system.Show, system.Hide);
                // This must follow the SystemOption line, because it searches the general group,
                // including inactive objects, for its first option. Selecting the general tab then
                // clicks that option.
                EventDelegate.Add(general.onSelect, general.GetComponentInChildren<SettingsUIToggleMenuOption>(true).OnClick);
                var lists = EntityListsPage(b, w);
                MenuOption(b, general, "EntityListsOption", lists.Show, lists.Hide);

                var chat = b.Make<ListMenuOptionSocial>("ChatWindowsPage", t, p => {
                    p.window = w;
                    // FiltersPage fills the page's four root fields through out arguments and
                    // returns the view model used as the page's data context.
                    p.dataContext = FiltersPage(b, p.transform, out p.attackFiltersRoot, out p.chatFiltersRoot, out p.miscFiltersRoot, out p.unitFiltersRoot);
                    // A channel's bind hides the filter pages: its tab also resets their openers, so a tap opens one again.
                    var menu = p.GetComponentInChildren<SettingsUIToggleMenuGroup>(true);
                    // names and binds are parallel arrays: index i pairs a tab name with its bind
                    // method, for example "Corp" with BindCorpChatWindowSettings.
                    string[] names = { "Universe", "Server", "Sector", "Corp", "Alliance", "Market", "Events" };
                    EventDelegate.Callback[] binds = {
                        p.BindUniverseChatWindowSettings, p.BindServerChatWindowSettings, p.BindSectorChatWindowSettings,
                        p.BindCorpChatWindowSettings, p.BindAllianceChatWindowSettings, p.BindMarketChatWindowSettings,
                        p.BindEventsChatWindowSettings,
                    };
                    for (var i = 0; i < names.Length; i++) {
                        // All seven channel tabs share group 31, so one channel is bound at a
                        // time.
                        var tab = Tab(b, p.transform, names[i] + "Tab", 31, binds[i]);
                        EventDelegate.Add(tab.onChange, menu.OnToggleChanged);
                        // Only the first tab, UniverseTab, becomes the default page. Later
                        // iterations keep it through the null-coalescing assignment.
                        p.defaultPage = p.defaultPage ?? tab;
                    }
                });
                MenuOption(b, social, "ChatWindowsOption", chat.Show, chat.Hide);
                var log = b.Make<ListMenuOptionEventLog>("EventLogPage", t, p => {
                    p.window = w;
                    p.dataContext = FiltersPage(b, p.transform, out p.attackFiltersRoot, out p.chatFiltersRoot, out p.miscFiltersRoot, out p.unitFiltersRoot);
                });
                MenuOption(b, social, "EventLogOption", log.Show, log.Hide);
                // One page per list type. The enum's name gives the object names, for example
                // FriendsListPage and FriendsListOption.
                foreach (var collection in new[] { ListMenuOptionStringFilters.StringFilterCollectionType.FriendsList, ListMenuOptionStringFilters.StringFilterCollectionType.IgnoreList }) {
                    var names = b.Make<ListMenuOptionStringFilters>(collection + "Page", t, p => {
                        p.window = w;
                        p.collection = collection;
                        // The list's item prefab is a name cell with a UIInput. The cell's data
                        // binding writes the string to that same input.
                        p.listController = b.Make<StringFilterListController>("list", p.transform, l => l.itemPrefab = b.Prefab<StringFilterListCellView>("NameCell", c => {
                            c.dataBinding = c.GetComponent<StringFilterDataBinding>();
                            c.stringInput = c.GetComponent<UIInput>();
                            c.dataBinding.stringValue = c.stringInput;
                            // Both focus lists start empty, so nothing is switched on or off when
                            // the input gains or loses focus.
                            c.activateOnGotFocus = new List<GameObject>();
                            c.activateOnLostFocus = new List<GameObject>();
                        }, typeof(UIInput)).gameObject);
                    });
                    MenuOption(b, social, collection + "Option", names.Show, names.Hide);
                }

                // Captions come from Button, for example "Reset" and "Close".
                Button(b, t, "ResetButton", w.ResetAllSettings);
                Button(b, t, "DevServerButton", w.LogIntoDevServer);
                Button(b, t, "UiScaleButton", w.ShowUiScaleDialog);
                Button(b, t, "CloseButton", w.Hide);
            }, typeof(UIPanel), typeof(UIToggle));
        }

        /// <summary>
        /// A menu tab: its toggle (one of a group) opens or closes its options.
        /// </summary>
        private static SettingsUIToggleMenuGroup MenuGroup(Builder b, Transform parent, string name) {
            // The group's lists start empty, ready for options and listeners to be added.
            return b.Make<SettingsUIToggleMenuGroup>(name, parent, g => {
                g.groupOptions = new List<SettingsUIToggleMenuOption>();
                g.onSelect = new List<EventDelegate>();
                g.onDeSelect = new List<EventDelegate>();
                var toggle = g.GetComponent<UIToggle>();
                // Group 30 makes the menu tabs exclusive. Each toggle change calls the group's
                // OnToggleChanged.
                toggle.group = 30;
                EventDelegate.Add(toggle.onChange, g.OnToggleChanged);
            }, typeof(UIToggle));
        }

        /// <summary>
        /// A menu option: it opens its page through the page's show and hide, or a sub-page with
        /// neither through its activate list.
        /// </summary>
        private static void MenuOption(Builder b, SettingsUIToggleMenuGroup group, string name, EventDelegate.Callback show, EventDelegate.Callback hide, GameObject subPage = null) {
            // Either subPage or show must be given. Without a subPage, show's target must be a
            // Component, whose object is then hidden at the end.
            b.Make<SettingsUIToggleMenuOption>(name, group.transform, o => {
                o.parentGroup = group;
                // A sub-page is opened through the activate list. A page without one gets an empty
                // list and is opened by the show and hide callbacks instead.
                o.activate = subPage == null ? new List<GameObject>() : new List<GameObject> { subPage };
                o.onSelect = new List<EventDelegate>();
                o.onDeSelect = new List<EventDelegate>();
                if (subPage == null) {
                    EventDelegate.Add(o.onSelect, show);
                    EventDelegate.Add(o.onDeSelect, hide);
                }
            }, typeof(UILabel)).GetComponent<UILabel>().text = name.Replace("Option", "");
            // Pages start hidden.
            (subPage ?? ((Component)show.Target).gameObject).SetActive(false);
        }

        private static UIToggle Tab(Builder b, Transform parent, string name, int group, EventDelegate.Callback onChange) {
            return b.Make<UIToggle>(name, parent, t => {
                // The group number makes tabs that share it exclusive, for example 31 for the chat
                // channels and 32 for the entity list tabs.
                t.group = group;
                EventDelegate.Add(t.onChange, onChange);
            });
        }

        /// <summary>
        /// A button whose label shows its state: white, yellow while pressed, grey when disabled.
        /// </summary>
        private static SBUIButton Button(Builder b, Transform parent, string name, EventDelegate.Callback onClick) {
            return b.Make<SBUIButton>(name, parent, x => {
                x.components = new[] {
                    new SBUIButtonComponent {
                        // The single button component targets the button's own object, so the
                        // label on that object changes colour with the state.
                        target = x.gameObject,
                        normal = new SBUIButtonComponentVisualState { color = Color.white },
                        hover = new SBUIButtonComponentVisualState { color = Color.white },
                        pressed = new SBUIButtonComponentVisualState { color = new Color(1f, 1f, 0f, 1f) },
                        disabled = new SBUIButtonComponentVisualState { color = Color.grey },
                    },
                };
                EventDelegate.Add(x.onClick, onClick);
                // The caption is the name without "Button", for example "MoveUp" for MoveUpButton.
                x.GetComponent<UILabel>().text = name.Replace("Button", "");
            }, typeof(UILabel));
        }

        /// <summary>
        /// The filter pages of a chat window or the event log: combat (units, attacks), chat and
        /// other events, each page hidden until its option in the page's menu opens it.
        /// </summary>
        private static GameEventsFilterViewModel FiltersPage(Builder b, Transform parent, out GameObject attack, out GameObject chat, out GameObject misc, out GameObject units) {
            // Out parameters cannot be used inside a lambda, so the callback records the pages in
            // these locals. They are copied to the outs once Make has returned, which relies on
            // the callback having run by then.
            GameObject attackPage = null, chatPage = null, miscPage = null, unitPage = null;
            var filters = b.Make<GameEventsFilterViewModel>("filters", parent, f => {
                var t = f.transform;
                f.combatFilters = b.Make<CombatFilterViewModel>("combatFilters", t, cf => {
                    // The unit and attack filter objects are parented to the filters object
                    // itself, not to the combat filters object.
                    cf.unitFilters = b.Make<UnitFilterViewModel>("unitFilters", t, x => Relations(b, x));
                    cf.attackFilters = b.Make<AttackFilterViewModel>("attackFilters", t, x => Relations(b, x));
                });
                f.chatFilters = b.Make<ChatFilterViewModel>("chatFilters", t, x => Relations(b, x));
                f.miscFilters = b.Make<MiscFilterViewModel>("miscFilters", t, x => Relations(b, x));
                // Each page is the object of its filter view model, so opening a page shows that
                // view model.
                unitPage = f.combatFilters.unitFilters.gameObject;
                attackPage = f.combatFilters.attackFilters.gameObject;
                chatPage = f.chatFilters.gameObject;
                miscPage = f.miscFilters.gameObject;
            });
            attack = attackPage;
            chat = chatPage;
            misc = miscPage;
            units = unitPage;
            // The filter menu's options each open one sub-page directly, through the page passed
            // as subPage.
            var menu = b.Make<SettingsUIToggleMenuGroup>("FiltersMenu", parent, g => g.groupOptions = new List<SettingsUIToggleMenuOption>());
            MenuOption(b, menu, "AttackFiltersOption", null, null, attackPage);
            MenuOption(b, menu, "UnitFiltersOption", null, null, unitPage);
            MenuOption(b, menu, "ChatFiltersOption", null, null, chatPage);
            MenuOption(b, menu, "MiscFiltersOption", null, null, miscPage);
            // A hidden sub-page dropped its data: each opener binds the filters to what the page shows again.
            var bind = new EventDelegate(filters, "Bind");
            // This parameter reads the filters' "data" member each time the delegate fires, so
            // Bind gets the current value.
            bind.parameters[0] = new EventDelegate.Parameter(filters, "data");
            foreach (var option in menu.GetComponentsInChildren<SettingsUIToggleMenuOption>(true)) {
                // All four options share one delegate instance, and it is added straight to the
                // list after the open step that MenuOption set up.
                option.onSelect.Add(bind);
            }
            return filters;
        }

        /// <summary>
        /// Every relationship row a view model names, each made with its own switch prefab and
        /// captioned with its name (its switches the builder makes and captions).
        /// </summary>
        private static void Relations(Builder b, Component owner) {
            // Reflection walks the owner type's public fields. Every field of type
            // RelationshipFilterViewModel gets a row named after the field, and the row is stored
            // back into that field. Fields of other types are skipped.
            foreach (var f in owner.GetType().GetFields()) {
                if (f.FieldType == typeof(RelationshipFilterViewModel)) {
                    var row = b.Make<RelationshipFilterViewModel>(f.Name, owner.transform, null, typeof(UIWidget));
                    row.filterName.text = Builder.Caption(f.Name);
                    f.SetValue(owner, row);
                }
            }
        }

        /// <summary>
        /// The entity-list page: the global switches and one sort editor shared by the columns.
        /// </summary>
        private static ListMenuOptionEntityLists EntityListsPage(Builder b, SettingsWindow window) {
            return b.Make<ListMenuOptionEntityLists>("EntityListsPage", window.transform, p => {
                p.window = window;
                p.dataContext = p.GetComponent<EntityListSettingsViewModel>();
                // The global tab is the default page. All five tabs share group 32, and the four
                // column tabs show the sort order of columns A to D.
                p.defaultPage = Tab(b, p.transform, "GlobalTab", 32, p.ShowGlobalEntityListSettings);
                Tab(b, p.transform, "ColumnATab", 32, p.ShowColumnSortA);
                Tab(b, p.transform, "ColumnBTab", 32, p.ShowColumnSortB);
                Tab(b, p.transform, "ColumnCTab", 32, p.ShowColumnSortC);
                Tab(b, p.transform, "ColumnDTab", 32, p.ShowColumnSortD);
                p.filterSortController = b.Make<EntityListSortController>("SortOrder", p.transform, s => {
                    s.listRoot = b.Make<UIGrid>("list", s.transform, g => g.arrangement = UIGrid.Arrangement.Vertical);
                    // Every EntityListSortCell field except cellPrefab gets its own cell in the
                    // vertical list, named after the field.
                    foreach (var f in typeof(EntityListSortController).GetFields()) {
                        if (f.FieldType == typeof(EntityListSortCell) && f.Name != "cellPrefab") {
                            f.SetValue(s, SortCell(b, s.listRoot.transform, f.Name));
                        }
                    }
                    // Runs after the loop so that planet is already set. The prefab field then
                    // points at the planet cell.
                    s.cellPrefab = s.planet;
                });
                // The move buttons sit on the sort controller and call its move methods.
                Button(b, p.filterSortController.transform, "MoveUpButton", p.filterSortController.OnMoveUpClicked);
                Button(b, p.filterSortController.transform, "MoveDownButton", p.filterSortController.OnMoveDownClicked);
            }, typeof(EntityListSettingsViewModel));
        }

        private static EntityListSortCell SortCell(Builder b, Transform parent, string name) {
            return b.Make<EntityListSortCell>(name, parent, c => {
                // The filter name is the field name with its first letter in upper case, for
                // example "planet" becomes "Planet".
                c.filterName = char.ToUpperInvariant(name[0]) + name.Substring(1);
                var button = c.GetComponent<UISelectableButton>();
                // Group 33 lets only one sort cell be selected. Selecting one calls its
                // OnCellSelected.
                button.GetComponent<UIToggle>().group = 33;
                button.onSelected = new List<EventDelegate>();
                EventDelegate.Add(button.onSelected, c.OnCellSelected);
            }, typeof(UIWidget), typeof(UIToggle), typeof(UISelectableButton), typeof(SortedToggleFilterViewModel));
        }

        #endregion

        #region Widgets

        /// <summary>
        /// The persistent UI's camera, drawing the default layer the UI is built on; the touch
        /// input is told about it.
        /// </summary>
        private static void BuildUICamera(Builder b, Transform root) {
            // A culling mask of 1 is 1 shifted left by 0, so the camera draws layer 0, the default
            // layer, and nothing else.
            b.Make<UICamera>("UICamera", root, c => c.GetComponent<Camera>().cullingMask = 1, typeof(Camera));
            // The alias "ui" and the range of half to double size belong to the user's UI scale.
            b.Make<UserInterfaceScaler>("UIScaler", root, s => {
                s.alias = "ui";
                s.min = 0.5f;
                s.max = 2f;
            });
        }

        /// <summary>
        /// The main scene's small widgets: version, clock, full screen, music, keypad, links,
        /// tooltips, the message box and the scalers.
        /// </summary>
        private static void BuildSettingsWidgets(Builder b, Transform uiRoot) {
            // The user's UI scale applies to this content (the UI root keeps its own scale).
            var root = b.Make<ScalableUserInterfaceTransform>("Scaled", uiRoot).transform;
            // Each of these widgets is added to a single object, together with its extra
            // components.
            b.Make<UIVersion>("Version", root, null, typeof(UILabel));
            b.Make<SBUIClock>("Clock", root, null, typeof(UILabel));
            b.Make<UIFullScreen>("FullScreen", root);
            b.Make<UIMusicVolume>("MusicVolume", root, null, typeof(UISlider));
            // The keypad types into the reset input's field.
            var reset = b.Make<UIResetInput>("ResetInput", root);
            b.Make<DelegateObjectActivation>("Activation", root);
            b.Make<ShowTutorial>("Tutorial", root);
            b.Make<ShowForums>("Forums", root);
            var keys = b.Make<UIGrid>("Keypad", root);
            for (var i = 0; i < 10; i++) {
                // The for loop's i is one variable across all iterations. The lambda therefore
                // captures a per-iteration copy, so key 3 appends "3" and not "10".
                var digit = i.ToString();
                var key = b.Make<OnScreenKeyboardKey>("Key" + i, keys.transform, k => k.keyLabel = k.GetComponent<UILabel>(), typeof(SBUIButton), typeof(UILabel));
                key.keyLabel.text = digit;
                EventDelegate.Add(key.onClick, () => reset.input.value += digit);
            }
            // A long press on 0 clears the digits.
            EventDelegate.Add(keys.transform.GetChild(0).GetComponent<SBUIButton>().onLongPress, () => reset.input.value = "");
            var tip = b.Make<SBUIToolTip>("ToolTip", root, t => t.text = "Tap to open the system menu", typeof(UIWidget));
            // The system button calls ShowSystemDialog on the first mainGameWindow found when this
            // runs. At least one must already be loaded. A hover shows the tooltip made above.
            var system = Button(b, root, "SystemButton", UnityEngine.Object.FindObjectsOfType<mainGameWindow>()[0].ShowSystemDialog).gameObject.AddComponent<SBUITooltipListener>();
            system.toolTip = tip;
            system.showOn = SBUITooltipListener.ShowEvent.OnHover;
            b.Make<SBUICalloutTooltip>("Callout", root, c => {
                c.labelText = "New: the system menu";
                c.pointerEndLength = 100;
                c.tooltipStartScale = new Vector3(1, 0, 1);
                c.tooltipEndScale = Vector3.one;
                // The chained assignment gives both transitions 0.2 seconds.
                c.pointerTransitionDuration = c.tooltipTransitionDuration = 0.2f;
                c.showDuration = 2f;
            }).gameObject.SetActive(false);
            var box = b.Make<UIPanel>("MessageBox", root);
            // The message window keeps a reference to its panel, and the panel is then switched
            // off until it is needed.
            b.Make<UIMessageBox>("MessageBoxWindow", box.transform, m => m.panel = box);
            box.gameObject.SetActive(false);
            b.Make<SBFoldoutMenu>("FoldoutMenu", root, null, typeof(SBUIButton));
            // The debug window gets a scale height range from 320 to 1536.
            b.Make<ScreenManagerDebugWindow>("ScreenDebug", root, w => {
                w.minScaleHeight = 320;
                w.maxScaleHeight = 1536;
            });
        }

        #endregion
    }
}
