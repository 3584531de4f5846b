namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Which other game events a view shows.
    /// </summary>
    public class MiscFilter {
        /// <summary>
        /// Friends coming online or going offline.
        /// </summary>
        public bool FriendOnlineStatus { get; set; }
    }
}
