namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// The kind of a game event.
    /// </summary>
    public enum GameEventType {
        Chat,
        Misc,
        Combat,
        Arrival,
        Departure,
        Gain,
        Location,
        Course,
        Follow,
        Attack,
        Auction
    }
}
