namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The own money as the server last sent it.
    /// </summary>
    public class ClientBank {
        public int Credits { get; internal set; }

        public int BlackDollars { get; internal set; }
    }
}
