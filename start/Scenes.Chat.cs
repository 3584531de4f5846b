/*
 * Builds the chat's objects in code: the chat dialog prefab and the event log with its chat list.
 * The paragraph, private tab and directory row prefabs are made first, because the dialog and its
 * private channel manager share them. The dialog's callback then nests the view, the side menu and
 * the help overlay under the dialog's transform, and wires each control to a method of the dialog.
 * The event log's touch handler gets three top anchors from Anchor. The chat list is built beside
 * the log and then switched off.
 */
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace Start {
    /// <summary>
    /// The chat's part of the scenes: the chat dialog (a DialogManager dialog, so it exists before
    /// login and sees the login), and the event log and legacy chat list over the main scene's map.
    /// </summary>
    public partial class Scenes {
        #region Chat

        /// <summary>
        /// The chat dialog prefab: the channel view and input, the side menu with the private tabs
        /// and the player directory, and the help overlay.
        /// </summary>
        private GameObject ChatDialogPrefab(Builder b) {
            // Both prefabs are handed to the dialog and to the private channel manager, so they
            // are made once, before the dialog that holds them. Label reads the UILabel that the
            // typeof(UILabel) argument adds.
            var paragraph = b.Prefab<ChatParagraphCell>("ChatParagraph", c => c.paragraph = Label(c, 600), typeof(UILabel));
            var tab = b.Prefab<PrivateChatChannelCell>("PrivateChannelTab", c => c.label = Label(c, 200), typeof(UILabel));
            // The three directory prefabs share one shape and differ only in their names.
            var entry = DirectoryCell(b, "PlayerEntry");
            var heading = DirectoryCell(b, "GroupHeading");
            var alpha = DirectoryCell(b, "AlphaHeading");

            return b.Prefab<ChatDialog>("ChatDialog", d => {
                d.prefParagraph = paragraph.transform;
                d.prefPrivateChannelTab = tab.transform;
                d.chatClientRoot = b.Make<UIWidget>("chatClientRoot", d.transform);
                // The chat view's right anchor is pulled in by 240 pixels, relative to the client
                // root it sits under.
                d.chatViewRoot = b.Make<UIWidget>("chatViewRoot", d.chatClientRoot.transform, w => w.rightAnchor.absolute = -240);
                d.view = b.Make<ChatScrollView>("view", d.chatViewRoot.transform, v => {
                    v.contentPivot = UIWidget.Pivot.BottomLeft;
                    v.transform.localPosition = new Vector3(-100, -300, 0);
                    // NGUI reads a clip region as centre x, centre y, width, height. So this one
                    // spans x -300 to 300 and y 0 to 560 above the panel's origin, and the
                    // bottom-left content pivot fills it from its lower edge.
                    v.panel.baseClipRegion = new Vector4(0, 280, 600, 560);
                }, typeof(UIPanel));
                d.chatInput = b.Make<UIChatInput>("chatInput", d.chatViewRoot.transform);
                // Submitting the input hands the text to the dialog's OnInputSubmit.
                EventDelegate.Add(d.chatInput.onSubmit, d.OnInputSubmit);
                // Covers the dialog with a blank key whose tap goes to BackgroundColliderOnClick.
                Key(b, d.transform, "Background", "", d.BackgroundColliderOnClick);
                Key(b, d.chatViewRoot.transform, "WidenButton", "<>", d.OnToggleSideMenu);
                Key(b, d.chatViewRoot.transform, "ScaleButton", "Aa", d.OpenScaleDialogAsPopup);
                d.sideMenuRoot = b.Make<ChatDialogSideMenu>("sideMenu", d.chatClientRoot.transform).gameObject;
                var tabs = new EventDelegate.Callback[] {
                    d.ShowUniverseChat, d.ShowServerChat, d.ShowSectorChat, d.ShowCorpChat, d.ShowAllianceChat, d.ShowMarketChat, d.ShowEventsChat,
                };
                foreach (var show in tabs) {
                    // The caption is taken from the callback's method name. For example,
                    // ShowUniverseChat loses its first four letters to give UniverseChat, then its
                    // Chat to give Universe, so the key is named UniverseTab. A callback renamed
                    // so that it no longer starts with a four-letter prefix would get a wrong
                    // caption.
                    var name = show.Method.Name.Substring(4).Replace("Chat", "");
                    Key(b, d.sideMenuRoot.transform, name + "Tab", name, show);
                }
                Key(b, d.sideMenuRoot.transform, "ReplyButton", "Reply", d.OnReplyButtonPressed);
                Key(b, d.sideMenuRoot.transform, "HelpButton", "?", d.ShowChatHelp);
                // The manager gets the same paragraph and tab prefabs as the dialog, plus the
                // dialog itself and its main chat view.
                d.privateChannels = b.Make<PrivateChatChannelManager>("privateChannels", d.sideMenuRoot.transform, m => {
                    m.prefParagraph = paragraph.transform;
                    m.prefPrivateChannelTab = tab.transform;
                    m.chatDialog = d;
                    m.chatEntryView = d.view;
                    m.view = b.Make<PrivateChatChannelScrollView>("view", m.transform, v => {
                        v.transform.localPosition = new Vector3(400, 300, 0);
                        // Clip 220 wide and 200 high, spanning y -200 to 0 below the view's
                        // position at (400, 300).
                        v.panel.baseClipRegion = new Vector4(0, -100, 220, 200);
                    }, typeof(UIPanel));
                });
                d.playerDirectory = b.Make<PlayerDirectory>("playerDirectory", d.sideMenuRoot.transform, p => {
                    p.prefPlayerEntry = entry.transform;
                    p.prefGroupHeading = heading.transform;
                    p.prefAlphaHeading = alpha.transform;
                    p.view = b.Make<PlayerDirectoryScrollView>("view", p.transform, v => {
                        v.transform.localPosition = new Vector3(400, 80, 0);
                        // Clip 220 wide and 400 high, spanning y -400 to 0 below (400, 80), so it
                        // sits under the private tab list's region.
                        v.panel.baseClipRegion = new Vector4(0, -200, 220, 400);
                    }, typeof(UIPanel));
                });
                d.chatHelpRoot = b.Make<ChatHelpOverlay>("chatHelp", d.transform, h => {
                    h.webfileKey = "chatCommands";
                    h.defaultMessage = "Loading chat commands...";
                    // A null callback makes the scroll view with no further setup, with only its
                    // UIPanel added.
                    h.contentScrollView = b.Make<UIScrollView>("contentScrollView", h.transform, null, typeof(UIPanel));
                    h.content = b.Make<UILabel>("content", h.contentScrollView.transform, l => l.width = 800);
                }).gameObject;
            }).gameObject;
        }

        /// <summary>
        /// The event log over the map, and the legacy chat list beside it.
        /// </summary>
        private void BuildEventLog(Builder b, Transform root) {
            // The entry label's 500-pixel width matches the 500-pixel width of the log's clip
            // region below.
            var entry = b.Prefab<EventLogEntryCell>("EventLogEntry", c => c.entry = Label(c, 500), typeof(UILabel));
            b.Make<EventLog>("EventLog", root, l => {
                l.prefEventLogEntry = entry.transform;
                l.eventLogView = b.Make<EventLogScrollView>("eventLogView", l.transform, v => {
                    v.contentPivot = UIWidget.Pivot.Top;
                    v.panel.depth = 5;
                    v.transform.localPosition = new Vector3(0, 350, 0);
                    // Clip spans x -250 to 250 and y -300 to 0, so the log hangs 300 pixels down
                    // from its position at y 350.
                    v.panel.baseClipRegion = new Vector4(0, -150, 500, 300);
                }, typeof(UIPanel));
                b.Make<EventLogTouchHandler>("touch", l.eventLogView.transform, t => {
                    t.frontDepth = 50;
                    // The three anchors are 10, 200 and 400 pixels below the screen's top, for the
                    // normal, pressed and minimized states.
                    t.normalAnchorDef = Anchor(-10);
                    t.pressedAnchorDef = Anchor(-200);
                    t.minimizedAnchorDef = Anchor(-400);
                    // A press on the log's collider raises it; the release puts it back.
                    EventDelegate.Add(t.GetComponent<UIEventTrigger>().onPress, t.OnPressDown);
                    EventDelegate.Add(t.GetComponent<UIEventTrigger>().onRelease, t.OnPressRelease);
                }, typeof(UIEventTrigger), typeof(BoxCollider));
            });
            b.Make<ChatEventListener>("ChatEventListener", root, l => {
                // The text list draws into a 400-wide label that is added to its own object.
                l.chatOutput = b.Make<UITextList>("chatOutput", l.transform, t => t.textLabel = Label(t, 400), typeof(UILabel));
                // The debug output goes to the same list as the chat, so both streams share one
                // label.
                l.debugOutput = l.chatOutput;
                l.chatOutput.gameObject.SetActive(false);
            });
        }

        /// <summary>
        /// A top anchor a number of pixels below the screen's top.
        /// </summary>
        private static EventLogTouchHandler.AnchorDefinition Anchor(int absolute) {
            // An anchor point of 1 is the top edge, and the absolute value offsets it. For
            // example, Anchor(-200) sits 200 pixels below the top.
            return new EventLogTouchHandler.AnchorDefinition { anchor = new UIRect.AnchorPoint(1f) { absolute = absolute } };
        }

        /// <summary>
        /// A directory row: a 200 by 30 widget with its label.
        /// </summary>
        private static PlayerDirectoryEntryCell DirectoryCell(Builder b, string name) {
            // Each row gets a fixed 200 by 30 size and a child label of the same width.
            return b.Prefab<PlayerDirectoryEntryCell>(name, c => {
                var widget = c.GetComponent<UIWidget>();
                widget.width = 200;
                widget.height = 30;
                c.label = b.Make<UILabel>("label", c.transform, l => l.width = 200);
            });
        }

        /// <summary>
        /// Requires that c carry a UILabel. Every caller passes typeof(UILabel) to the builder for
        /// this.
        /// </summary>
        private static UILabel Label(Component c, int width) {
            var label = c.GetComponent<UILabel>();
            label.width = width;
            return label;
        }

        #endregion
    }
}
