namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Which game events a view (a chat tab or the event log) shows.
    /// </summary>
    public class GameEventsFilter {
        public GameEventsFilter() {
            Chat = new ChatFilter();
            Misc = new MiscFilter();
        }

        public ChatFilter Chat { get; set; }

        public MiscFilter Misc { get; set; }
    }
}
