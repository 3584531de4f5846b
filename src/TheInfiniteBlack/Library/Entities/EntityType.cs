namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// The kind of an entity.
    /// </summary>
    public enum EntityType : sbyte {
        Ship,
        StarPort
    }
}
