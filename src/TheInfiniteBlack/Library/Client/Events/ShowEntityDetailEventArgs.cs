using System;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// The player asked for an entity's detail (a long press on its card).
    /// </summary>
    public class ShowEntityDetailEventArgs : EventArgs {
        public ShowEntityDetailEventArgs(IGameState state, Entity source) {
            Source = source;
        }

        public Entity Source { get; private set; }
    }
}
