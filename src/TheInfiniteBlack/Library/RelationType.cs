namespace TheInfiniteBlack.Library {
    /// <summary>
    /// How a player stands to the own player. The own side is named both Self and MyShip, friends
    /// both Friend and Ally.
    /// </summary>
    public enum RelationType : sbyte {
        Neutral = 0,
        Self = 1,
        Friend = 2,
        Enemy = 3,
        MyShip = Self,
        Ally = Friend
    }
}
