using System;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// The open trade ended without an exchange (cancelled, or a side lacks what it offered).
    /// </summary>
    public class TradeFailedEventArgs : EventArgs {
        public TradeFailedEventArgs(IGameState state, string message) {
        }
    }
}
