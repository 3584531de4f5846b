namespace TheInfiniteBlack.Library {
    /// <summary>
    /// The store the client was distributed through.
    /// </summary>
    public enum DistributionType {
        Android,
        AppleAppStore,
        iOS,
        Steam
    }
}
