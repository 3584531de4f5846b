using System;
using System.Collections.Generic;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// The own player is in a new sector (State.MyLoc).
    /// </summary>
    public class LocationChangedEventArgs : EventArgs {
        public LocationChangedEventArgs(IGameState state) {
            State = state;
        }

        public IGameState State { get; private set; }

        /// <summary>
        /// The entities the client knows in the own sector.
        /// </summary>
        public List<Entity> Entites {
            get { return new List<Entity>(State.Local.Values); }
        }
    }
}
