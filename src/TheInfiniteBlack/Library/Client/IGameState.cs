using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The running game as the client knows it, and the requests the player can make.
    /// </summary>
    public partial interface IGameState {
        bool IsLoggedIn { get; }

        INetwork Net { get; }

        /// <summary>
        /// The logged-in account's settings; null before login.
        /// </summary>
        AccountSettings MySettings { get; }

        ClientPlayer MyPlayer { get; }

        Ship MyShip { get; }

        Sector MyLoc { get; }

        LocalEntities Local { get; }

        PlayerCollection Players { get; }

        CourseController Course { get; }

        MapCollection Map { get; }

        /// <summary>
        /// The next private-chat partner to reply to, cycling from the most recent; "" when none.
        /// </summary>
        string GetNextReply();

        void DoChat(string text, ChatType type);

        void DoPrivateChat(string text, string receiver);

        void DoPurchase(PurchaseItem item);

        void DoRepair(PlayerCombatEntity target);

        void DoRepairWith(StarPort starPort);
    }
}
