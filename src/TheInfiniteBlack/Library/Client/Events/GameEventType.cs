namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// The kind of a game event.
    /// </summary>
    public enum GameEventType {
        Chat,
        Misc
    }
}
