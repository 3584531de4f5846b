namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// How an entity left the sector.
    /// </summary>
    public enum EntityExitType : sbyte {
        Left,
        Destroyed
    }
}
