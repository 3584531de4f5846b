namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// What the own player knows of a sector: nothing, seen by scan (next to a visited sector) or
    /// visited.
    /// </summary>
    public enum SectorVisibility : sbyte {
        Unknown,
        ScanSeen,
        ManualSeen
    }
}
