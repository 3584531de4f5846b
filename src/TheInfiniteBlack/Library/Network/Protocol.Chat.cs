namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// Chat messages beyond CHAT and PCHAT.
    /// <code>
    /// Client -> server
    ///   CHAT     chatType ":who name"                          asks about a player; the answer comes back to the
    ///                                                          asker only, as a CHAT of the same type with no sender
    ///   PCHAT    "-NAME-" text                                 a special channel (e.g. -LEADERS-): the sender's corporation
    ///
    /// Server -> client
    ///   MODS     name...                                       the moderators' names (one field each), sent at login
    ///   PLAYER   ...                                           also sent for every online player at login, and to all
    ///                                                          players when one logs in (online 1) or out (online 0)
    /// </code>
    /// The server sends every chat line to the players it concerns, the sender included: Universe,
    /// Server, Market and Global to all, Sector to the sender's sector, Corp to its corporation,
    /// Alliance to its alliance, private chat to the receiver.
    /// </summary>
    public static partial class Protocol {
        public const string Moderators = "MODS";
    }
}
