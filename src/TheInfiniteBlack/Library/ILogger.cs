namespace TheInfiniteBlack.Library {
    /// <summary>
    /// Receives the library's log lines; the game sets one on <see cref="Log.Logger"/>.
    /// </summary>
    public interface ILogger {
        void D(object sender, string method, string message);

        void I(object sender, string method, string message);

        void W(object sender, string method, string message);

        void E(object sender, string method, string message);
    }
}
