/*
 * Forwards cargo and trade event args to their typed events, one Show overload per args type
 * chosen at compile time. Unlike arrivals and exits, none of these also raises the general game
 * event.
 */
using System;
using TheInfiniteBlack.Library.Client.Events;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Cargo changes and trades.
    /// </summary>
    public partial class TibProxy {
        public event EventHandler<ResourcesChangedEventArgs> onResourcesChangedEvent;
        public event EventHandler<TradeEventArgs> onTradeEvent;
        public event EventHandler<TradeFailedEventArgs> onTradeFailedEvent;

        public void Show(ResourcesChangedEventArgs e) {
            Raise(onResourcesChangedEvent, e);
        }

        public void Show(TradeEventArgs e) {
            Raise(onTradeEvent, e);
        }

        public void Show(TradeFailedEventArgs e) {
            Raise(onTradeFailedEvent, e);
        }
    }
}
