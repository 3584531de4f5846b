namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// One purchasing session: its purchaser, and purchases made through it.
    /// </summary>
    public interface IInAppPurchasingContext {
        string purchaserName { get; }

        void TryPurchase(string productId);
    }
}
