using TheInfiniteBlack.Library.Client.Events;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The game's user interface as the game state sees it: one Show per kind of event. Chat
    /// lines, attacks, gains and status news arrive through Show(GameEventArgs).
    /// </summary>
    public partial interface IUserInterface {
        void Show(AcceptDeclineWindowEventArgs e);

        void Show(DisconnectEventArgs e);

        void Show(GameEventArgs e);

        void Show(InventoryChangedEventArgs e);

        void Show(LocationChangedEventArgs e);

        void Show(LoginSuccessEventArgs e);

        void Show(PlayerOnlineStatusChangedEventArgs e);

        void Show(PopupWindowEventArgs e);
    }
}
