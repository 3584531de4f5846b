namespace TheInfiniteBlack.Library {
    /// <summary>
    /// The way an entity left the sector.
    /// </summary>
    public enum Direction : sbyte {
        None
    }
}
