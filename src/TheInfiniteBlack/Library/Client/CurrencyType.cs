namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// What a price is paid in. The UI names each value in two spellings; both are one value.
    /// </summary>
    public enum CurrencyType : sbyte {
        Credits = 0,
        Credit = Credits,
        BlackDollars = 1,
        BlackDollar = BlackDollars
    }
}
