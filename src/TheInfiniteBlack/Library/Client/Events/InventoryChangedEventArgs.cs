using System;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// The items of an entity (its inventory, equipment, or the own bank) changed.
    /// </summary>
    public class InventoryChangedEventArgs : EventArgs {
        public InventoryChangedEventArgs(IGameState state, Entity source) {
            State = state;
            Source = source;
        }

        public IGameState State { get; private set; }

        public Entity Source { get; private set; }
    }
}
