namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// Auctions.
    /// <code>
    /// Client -> server
    ///   AUCTIONPOST item bid buyout      put an inventory item (its Code) up for auction; buyout 0 = none
    /// </code>
    /// </summary>
    public static partial class Protocol {
        public const string AuctionPost = "AUCTIONPOST";
    }
}
