namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// The settings of one account, saved with the account.
    /// </summary>
    public class AccountSettings {
        public AccountSettings() {
            Social = new SocialSettings();
            EventLog = new GameEventsFilter();
            EntityList = new EntityListSettings();
            AuctionWatch = new AuctionWatchList();
            Default();
        }

        public SocialSettings Social { get; set; }

        public EntityListSettings EntityList { get; set; }

        /// <summary>
        /// What the event log shows.
        /// </summary>
        public GameEventsFilter EventLog { get; set; }

        public AuctionWatchList AuctionWatch { get; set; }

        /// <summary>
        /// Restores every default in place (the objects the UI holds stay the same).
        /// </summary>
        public void Default() {
            Social.Reset();
            EventLog.SetAll(true);
            EntityList.Reset();
        }
    }
}
