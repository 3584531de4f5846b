namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// Starports, planets, garrisons and trades. Fields as in <see cref="Protocol"/>; resources go
    /// in the order organics gas metals radioactives darkMatter; an item is its Code ("" none).
    /// <code>
    /// Client -> server
    ///   BUY      organics gas metals radioactives darkMatter   buy at the own sector's starport (ResourceType.BuyCost),
    ///                                          within the free cargo space and the credits
    ///   SELL     organics gas metals radioactives darkMatter   sell there (ResourceType.SellValue), at most what the ship holds
    ///   SELLALL  exceptMetals                  sell every resource (but the metals when exceptMetals is 1)
    ///   BUYITEM  starPortId currency item      buy a starport item for its ActualCreditValue in credits or its
    ///                                          BlackDollarValue (currency = CurrencyType name)
    ///   BUYSHIP  shipClass currency            buy a class at the own sector's planet (it must build the class)
    ///   SWAPSHIP shipClass                     fly another owned class
    ///   DEVELOP  entityId resource amount      donate to the planet or garrison: all of a resource (ResourceType
    ///                                          name), or amount BlackDollars (resource "BlackDollars"); 1 BD = 20 RU
    ///   RESEARCH technologyType                research a technology of the own sector's garrison (one point)
    ///   TOGARRISON item / FROMGARRISON item    move an unequipped item to / from the garrison's bank
    ///   TRADE    isFinal aPlayerId aCredits aBlackDollars aItem bPlayerId bCredits bBlackDollars bItem
    ///                                          not final: propose these terms to the other side; final: accept the
    ///                                          terms the other side proposed, which completes the trade
    ///   TRADECANCEL otherPlayerId              end the open trade
    ///
    /// Server -> client
    ///   STARPORT entityId item...              the starport's items for sale
    ///   PLANET   entityId progress             a planet's terraforming progress (its class comes with ENTER)
    ///   GARRISON entityId level progress technologies item...   technologies = researched TechnologyType names
    ///                                          joined by ','; the items are its bank
    ///   SHIPS    shipClass...                  the classes the player owns
    ///   TRADE    (as the request)              the other side's terms; isFinal 1: it accepts them
    ///   TRADEFAILED message                    the open trade ended
    /// </code>
    /// </summary>
    public static partial class Protocol {
        public const string Buy = "BUY";
        public const string Sell = "SELL";
        public const string SellAll = "SELLALL";
        public const string BuyItem = "BUYITEM";
        public const string BuyShip = "BUYSHIP";
        public const string SwapShip = "SWAPSHIP";
        public const string Develop = "DEVELOP";
        public const string Research = "RESEARCH";
        public const string ToGarrison = "TOGARRISON";
        public const string FromGarrison = "FROMGARRISON";
        public const string Trade = "TRADE";
        public const string TradeCancel = "TRADECANCEL";

        public const string StarPort = "STARPORT";
        public const string Planet = "PLANET";
        public const string Garrison = "GARRISON";
        public const string Ships = "SHIPS";
        public const string TradeFailed = "TRADEFAILED";
    }
}
