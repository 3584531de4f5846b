using TheInfiniteBlack.Library.Client.Events;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// Entities coming and going, their detail, and combat flashes.
    /// </summary>
    public partial interface IUserInterface {
        void Show(CombatFlashEventArgs e);

        void Show(EntityArriveEventArgs e);

        void Show(EntityExitEventArgs e);

        void Show(ShowEntityDetailEventArgs e);
    }
}
