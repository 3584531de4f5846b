namespace TheInfiniteBlack.Library {
    /// <summary>
    /// How a player stands to the own player.
    /// </summary>
    public enum RelationType : sbyte {
        Neutral = 0,
        Self = 1,
        Friend = 2,
        Enemy = 3
    }
}
