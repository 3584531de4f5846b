namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// <code>
    /// Server -> client
    ///   QUESTION questionId text kind                          kind (optional): TRADE for a trade offer, INVITE for an
    ///                                                          invitation; the client declines these at once when its
    ///                                                          social settings reject them
    /// </code>
    /// </summary>
    public static partial class Protocol {
        public const string TradeQuestion = "TRADE";
        public const string InviteQuestion = "INVITE";
    }
}
