namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A planet's development stage; the number names the card sprite (prefix + number).
    /// </summary>
    public enum PlanetClass : sbyte {
        Barren,
        Rocky,
        Oceanic,
        Terran,
        Advanced,
        Earth
    }
}
