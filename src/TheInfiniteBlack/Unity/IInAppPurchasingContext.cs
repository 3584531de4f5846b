namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// The order manager, processor and store of one purchasing session.
    /// </summary>
    public interface IInAppPurchasingContext {
        IPurchaseProcessor iapProcessor { get; }

        IIapOrderManager iapManager { get; }

        IStoreInterface iapStore { get; }

        string purchaserName { get; }

        bool isValid { get; }

        bool isBillingInitialized { get; }

        void TryPurchase(string productId);
    }
}
