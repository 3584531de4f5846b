namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// What a price is paid in. The market and auction code names the first two Credits and
    /// BlackDollars, the ship factory Credit and BlackDollar: both names are the same values.
    /// </summary>
    public enum CurrencyType : sbyte {
        Credit,
        BlackDollar,
        RewardPoint,
        CombatPoint,
        Credits = Credit,
        BlackDollars = BlackDollar
    }
}
