namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// What is going on in a sector: an engagement, a faction fight or an invasion (pirate, wyrd,
    /// heteroclite).
    /// </summary>
    public enum SectorStatus : sbyte {
        None,
        Engagement,
        Faction,
        Invade,
        Invade2,
        Invade3
    }
}
