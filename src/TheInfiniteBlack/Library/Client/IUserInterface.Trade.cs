/*
 * There is one Show overload for each event, so the caller's event arguments type picks which
 * display runs.
 */
using TheInfiniteBlack.Library.Client.Events;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// Cargo changes and trades.
    /// </summary>
    public partial interface IUserInterface {
        void Show(ResourcesChangedEventArgs e);

        void Show(TradeEventArgs e);

        void Show(TradeFailedEventArgs e);
    }
}
