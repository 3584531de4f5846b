/*
 * Each Show overload takes one kind of entity event args and raises the matching typed event
 * through Raise; the overload is chosen by the argument's static type.
 */
using System;
using TheInfiniteBlack.Library.Client.Events;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Entities coming and going, their detail, and combat flashes. Arrivals and exits are game
    /// events too.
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
            // The typed event fires first, then the general game event, with the same args object.
            Raise(onGameEvent, e);
        }

        public void Show(EntityExitEventArgs e) {
            Raise(onEntityExitEvent, e);
            Raise(onGameEvent, e);
        }

        public void Show(ShowEntityDetailEventArgs e) {
            Raise(onShowEntityDetailEvent, e);
        }
    }
}
