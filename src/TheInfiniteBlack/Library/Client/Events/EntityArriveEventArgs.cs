using System;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// An entity came into the own sector (it is in State.Local).
    /// </summary>
    public class EntityArriveEventArgs : EventArgs {
        public EntityArriveEventArgs(IGameState state, Entity source) {
        }
    }
}
