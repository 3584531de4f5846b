namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// Kinds of non-player units; the number names the card sprite (prefix + number).
    /// </summary>
    public enum NpcClass : sbyte {
        PirateScout,
        PirateFighter,
        PirateFrigate,
        PirateCarrier,
        PirateCommander,
        PirateHeavyCruiser,
        PirateMoth,
        PirateSentry,
        PirateSuperCarrier,
        PirateSuperFrigate,
        PirateSuperHeavyCruiser,
        PirateSuperSentry,
        WyrdInvader,
        WyrdAssassin,
        WyrdReaper
    }
}
