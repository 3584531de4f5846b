using System;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// An entity left the own sector (it is no longer in State.Local).
    /// </summary>
    public class EntityExitEventArgs : EventArgs {
        public EntityExitEventArgs(IGameState state, Entity source) {
            Source = source;
        }

        public Entity Source { get; private set; }
    }
}
