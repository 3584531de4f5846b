using System;
using System.Collections.Generic;

namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Chat settings of an account: a filter per chat tab, font sizes, the friend and ignore lists.
    /// </summary>
    public class SocialSettings {
        public const int DefaultChatFontSize = 20;
        public const int DefaultEventLogFontSize = 16;

        public SocialSettings() {
            UniverseChat = new GameEventsFilter();
            ServerChat = new GameEventsFilter();
            SectorChat = new GameEventsFilter();
            CorpChat = new GameEventsFilter();
            AllianceChat = new GameEventsFilter();
            MarketChat = new GameEventsFilter();
            EventsChat = new GameEventsFilter();
            FriendList = new List<StringFilter>();
            IgnoreList = new List<StringFilter>();
            Reset();
        }

        public GameEventsFilter UniverseChat { get; set; }

        public GameEventsFilter ServerChat { get; set; }

        public GameEventsFilter SectorChat { get; set; }

        public GameEventsFilter CorpChat { get; set; }

        public GameEventsFilter AllianceChat { get; set; }

        public GameEventsFilter MarketChat { get; set; }

        public GameEventsFilter EventsChat { get; set; }

        public int chatFontSize { get; set; }

        public int eventLogFontSize { get; set; }

        public List<StringFilter> FriendList { get; set; }

        /// <summary>
        /// Players whose chat is dropped.
        /// </summary>
        public List<StringFilter> IgnoreList { get; set; }

        public bool FilterProfanity { get; set; }

        /// <summary>
        /// The client declines invitations without asking.
        /// </summary>
        public bool RejectInvites { get; set; }

        /// <summary>
        /// The client declines trade offers without asking.
        /// </summary>
        public bool RejectTrades { get; set; }

        /// <summary>
        /// Whether the name is on the friend list, ignoring case.
        /// </summary>
        public bool IsFriend(string name) {
            return Contains(FriendList, name);
        }

        public void AddFriend(string name) {
            if (!IsFriend(name)) {
                FriendList.Add(new StringFilter { Value = name });
            }
        }

        /// <summary>
        /// Whether the name is on the ignore list, ignoring case.
        /// </summary>
        public bool IsIgnored(string name) {
            return Contains(IgnoreList, name);
        }

        private static bool Contains(List<StringFilter> list, string name) {
            if (string.IsNullOrEmpty(name)) {
                return false;
            }
            foreach (var entry in list) {
                if (string.Equals(entry.Value, name, StringComparison.OrdinalIgnoreCase)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Back to the defaults: each tab shows its own chat, the Events tab shows events, notices
        /// and every other game event (combat, arrivals, gains, status changes, friends' online
        /// status); profanity is filtered, trades and invites are asked. The friend and ignore lists
        /// are kept.
        /// </summary>
        internal void Reset() {
            foreach (var filter in new[] { UniverseChat, ServerChat, SectorChat, CorpChat, AllianceChat, MarketChat, EventsChat }) {
                filter.SetAll(false);
            }
            UniverseChat.Chat.Universe = true;
            ServerChat.Chat.Server = true;
            SectorChat.Chat.Sector = true;
            CorpChat.Chat.Corp = true;
            AllianceChat.Chat.Alliance = true;
            MarketChat.Chat.Market = true;
            MarketChat.Chat.MarketEvent = true;
            EventsChat.Chat.Event = true;
            EventsChat.Chat.Alert = true;
            EventsChat.Combat.SetAll(true);
            EventsChat.Misc.SetAll(true);
            chatFontSize = DefaultChatFontSize;
            eventLogFontSize = DefaultEventLogFontSize;
            FilterProfanity = true;
            RejectInvites = false;
            RejectTrades = false;
        }
    }
}
