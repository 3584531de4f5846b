namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// How dangerous a sector is.
    /// </summary>
    public enum SectorClass : sbyte {
        Normal,
        Unfriendly,
        Hostile
    }
}
