namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Which game events a view (a chat tab or the event log) shows.
    /// </summary>
    public class GameEventsFilter {
        public GameEventsFilter() {
            Chat = new ChatFilter();
            Combat = new CombatFilter();
            Misc = new MiscFilter();
        }

        public ChatFilter Chat { get; set; }

        public CombatFilter Combat { get; set; }

        public MiscFilter Misc { get; set; }

        /// <summary>
        /// Every kind of event on or off.
        /// </summary>
        internal void SetAll(bool value) {
            Chat.SetAll(value);
            Combat.SetAll(value);
            Misc.SetAll(value);
        }
    }
}
