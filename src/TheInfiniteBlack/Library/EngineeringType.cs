namespace TheInfiniteBlack.Library {
    /// <summary>
    /// What engineering does to an item.
    /// </summary>
    public enum EngineeringType : sbyte {
        Repair,
        RankUp,
        RankDown,
        ClassUp,
        ClassDown,
        Rarity,
        Unbind,
        Destroy
    }
}
