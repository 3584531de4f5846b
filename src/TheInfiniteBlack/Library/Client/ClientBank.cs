namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The player's bank: credits, BlackDollars and the number of items kept there. The change
    /// flag moves on every update from the server.
    /// </summary>
    public class ClientBank {
        public int Credits { get; internal set; }

        public int BlackDollars { get; internal set; }

        public int ItemCount { get; internal set; }

        public int LastChangeFlagID { get; internal set; }
    }
}
