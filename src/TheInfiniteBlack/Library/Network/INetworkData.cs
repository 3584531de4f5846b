namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// An encoded request, ready to be sent to the server.
    /// </summary>
    public interface INetworkData {
        /// <summary>
        /// The message line without its line end.
        /// </summary>
        string Encode();
    }
}
