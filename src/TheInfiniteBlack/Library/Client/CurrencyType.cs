namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// What a price is paid in. The UI names the first two values in two spellings; both are one
    /// value. Ships are also sold for reward and combat points.
    /// </summary>
    public enum CurrencyType : sbyte {
        Credits = 0,
        Credit = Credits,
        BlackDollars = 1,
        BlackDollar = BlackDollars,
        RewardPoint = 2,
        CombatPoint = 3
    }
}
