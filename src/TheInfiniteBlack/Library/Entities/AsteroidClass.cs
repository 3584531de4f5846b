namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// The asteroid in a sector: none, or a material with grade I to IV.
    /// </summary>
    public enum AsteroidClass : sbyte {
        None,
        Rock_I,
        Rock_II,
        Rock_III,
        Rock_IV,
        Metal_I,
        Metal_II,
        Metal_III,
        Metal_IV,
        Ice_I,
        Ice_II,
        Ice_III,
        Ice_IV,
        Radioactive_I,
        Radioactive_II,
        Radioactive_III,
        Radioactive_IV,
        DarkMatter_I,
        DarkMatter_II,
        DarkMatter_III,
        DarkMatter_IV
    }
}
