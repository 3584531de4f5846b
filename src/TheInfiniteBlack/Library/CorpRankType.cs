namespace TheInfiniteBlack.Library {
    /// <summary>
    /// A player's rank in the corporation.
    /// </summary>
    public enum CorpRankType : sbyte {
        Recruit,
        Member,
        Officer,
        Leader,
        Super
    }
}
