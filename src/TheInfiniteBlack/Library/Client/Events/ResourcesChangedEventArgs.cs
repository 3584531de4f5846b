/*
 * Event data naming the entity whose cargo was just updated; GameState raises it with a ship after
 * each ship-data command.
 */
using System;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// A ship's cargo changed.
    /// </summary>
    public class ResourcesChangedEventArgs : EventArgs {
        public ResourcesChangedEventArgs(IGameState state, Entity source) {
            Source = source;
        }

        public Entity Source { get; private set; }
    }
}
