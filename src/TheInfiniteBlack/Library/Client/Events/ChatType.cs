namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// Chat channels. The names are sent on the wire and used as the UI's channel keys.
    /// </summary>
    public enum ChatType : sbyte {
        Server,
        Universe,
        Sector,
        Corp,
        Alliance,
        Private,
        Market,
        Event,
        Notice,
        Global,
        Galaxy,
        MarketEvent
    }
}
