using System;
using TheInfiniteBlack.Library.Client.Events;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Entities coming and going, their detail, and combat flashes.
    /// </summary>
    public partial class TibProxy {
        public event EventHandler<CombatFlashEventArgs> onCombatFlashEvent;
        public event EventHandler<EntityArriveEventArgs> onEntityArriveEvent;
        public event EventHandler<EntityExitEventArgs> onEntityExitEvent;
        public event EventHandler<ShowEntityDetailEventArgs> onShowEntityDetailEvent;

        public void Show(CombatFlashEventArgs e) {
            Raise(onCombatFlashEvent, e);
        }

        public void Show(EntityArriveEventArgs e) {
            Raise(onEntityArriveEvent, e);
        }

        public void Show(EntityExitEventArgs e) {
            Raise(onEntityExitEvent, e);
        }

        public void Show(ShowEntityDetailEventArgs e) {
            Raise(onShowEntityDetailEvent, e);
        }
    }
}
