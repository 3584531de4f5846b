using System;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// The own player is in a new sector (State.MyLoc).
    /// </summary>
    public class LocationChangedEventArgs : EventArgs {
        public LocationChangedEventArgs(IGameState state) {
            State = state;
        }

        public IGameState State { get; private set; }
    }
}
