namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// Auctions. An auction runs a day; the next bid is the starting bid, then the high bid plus a
    /// tenth (at least 1). A bid holds the bidder's credits until outbid; at the end the high
    /// bidder gets the item in the bank and the owner the credits. The BlackDollar buyout is the
    /// credit buyout at the store's rate (10,000 credits a BlackDollar, rounded up).
    /// <code>
    /// Client -> server
    ///   AUCTIONPOST item bid buyout      put an inventory item (its Code) up for auction; buyout 0 = none;
    ///                                    the posting fee (the item's AuctionPostCost) is taken from the credits
    ///   AUCTIONPAGE itemType rarity      the running auctions of that type and rarity (enum names)
    ///   AUCTIONGET  auctionId...         those auctions, where they still run
    ///   AUCTIONBID  auctionId amount     bid the next bid (amount) on another's auction
    ///   AUCTIONBUYOUT auctionId currency buy it out (currency = CurrencyType as a number); the item goes to the bank
    ///   AUCTIONCANCEL auctionId          end an own auction nobody has bid on; the item comes back
    ///
    /// Server -> client
    ///   AUCTION id item ownerId ownerName bidderId bidderName remainingMS nextBid buyoutCredits buyoutBlackDollars
    ///                                    an auction asked for, posted or bid on by the player, sent again
    ///                                    on each change (bidderId 0 = no bid)
    ///   AUCTIONEND id                    the auction ended (bought out, cancelled or expired)
    /// </code>
    /// A refused request is answered with a POPUP; money and items moved with BANK and INVENTORY.
    /// </summary>
    public static partial class Protocol {
        public const string AuctionPost = "AUCTIONPOST";
        public const string AuctionPage = "AUCTIONPAGE";
        public const string AuctionGet = "AUCTIONGET";
        public const string AuctionBid = "AUCTIONBID";
        public const string AuctionBuyout = "AUCTIONBUYOUT";
        public const string AuctionCancel = "AUCTIONCANCEL";

        public const string Auction = "AUCTION";
        public const string AuctionEnd = "AUCTIONEND";
    }
}
