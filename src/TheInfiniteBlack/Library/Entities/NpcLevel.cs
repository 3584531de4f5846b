namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// The strength grade of a non-player unit.
    /// </summary>
    public enum NpcLevel : sbyte {
        Weak,
        Normal,
        Strong,
        Boss
    }
}
