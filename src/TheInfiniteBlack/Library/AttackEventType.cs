namespace TheInfiniteBlack.Library {
    /// <summary>
    /// What one combat event did to its target.
    /// </summary>
    public enum AttackEventType : sbyte {
        Miss,
        Graze,
        Hit,
        Critical,
        Splash,
        Repair,
        Stun,
        Collide,
        Deflect,
        Ram,
        Grapple,
        Degrapple
    }
}
