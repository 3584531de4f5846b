using TheInfiniteBlack.Library.Client.Events;

namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Which kinds of chat a view shows.
    /// </summary>
    public class ChatFilter {
        public bool Server { get; set; }

        public bool Universe { get; set; }

        public bool Sector { get; set; }

        public bool Corp { get; set; }

        public bool Alliance { get; set; }

        public bool Private { get; set; }

        public bool Market { get; set; }

        public bool Event { get; set; }

        /// <summary>
        /// Market events (sales, bids), as opposed to players' market chat.
        /// </summary>
        public bool MarketEvent { get; set; }

        /// <summary>
        /// Server notices.
        /// </summary>
        public bool Alert { get; set; }

        /// <summary>
        /// Whether chat of this type is shown; Global and Galaxy count as Universe and Notice as Alert.
        /// </summary>
        internal bool Shows(ChatType type) {
            switch (type) {
                case ChatType.Server: return Server;
                case ChatType.Universe: return Universe;
                case ChatType.Global: return Universe;
                case ChatType.Galaxy: return Universe;
                case ChatType.MarketEvent: return MarketEvent;
                case ChatType.Sector: return Sector;
                case ChatType.Corp: return Corp;
                case ChatType.Alliance: return Alliance;
                case ChatType.Private: return Private;
                case ChatType.Market: return Market;
                case ChatType.Event: return Event;
                case ChatType.Notice: return Alert;
                default: return false;
            }
        }

        /// <summary>
        /// Shows all kinds, or none.
        /// </summary>
        internal void SetAll(bool value) {
            Server = Universe = Sector = Corp = Alliance = Private = Market = Event = MarketEvent = Alert = value;
        }
    }
}
