namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// Corporations and alliances (a player's corporation and rank come with PLAYER).
    /// <code>
    /// Server -> client
    ///   CORP     corpName allianceName leader                  the corporation's alliance ("" none); leader = it leads the alliance
    /// </code>
    /// </summary>
    public static partial class Protocol {
        public const string Corp = "CORP";
    }
}
