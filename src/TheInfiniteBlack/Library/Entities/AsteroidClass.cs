namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// The asteroid in a sector: none, or a material with grade I to IV. Each grade is also named
    /// in words (Rock_I is RockOne).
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
        DarkMatter_IV,
        RockOne = Rock_I,
        RockTwo = Rock_II,
        RockThree = Rock_III,
        RockFour = Rock_IV,
        MetalOne = Metal_I,
        MetalTwo = Metal_II,
        MetalThree = Metal_III,
        MetalFour = Metal_IV,
        IceOne = Ice_I,
        IceTwo = Ice_II,
        IceThree = Ice_III,
        IceFour = Ice_IV,
        RadioactiveOne = Radioactive_I,
        RadioactiveTwo = Radioactive_II,
        RadioactiveThree = Radioactive_III,
        RadioactiveFour = Radioactive_IV,
        DarkMatterOne = DarkMatter_I,
        DarkMatterTwo = DarkMatter_II,
        DarkMatterThree = DarkMatter_III,
        DarkMatterFour = DarkMatter_IV
    }
}
