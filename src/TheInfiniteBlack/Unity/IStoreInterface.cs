namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// The store purchases go to.
    /// </summary>
    public interface IStoreInterface {
        bool IsInitialized { get; }

        void InitiatePurchase(string productId, string payload);
    }
}
