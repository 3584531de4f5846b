using System;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// The connection to the server ended. State.IsLoggedIn still tells whether the client was
    /// logged in.
    /// </summary>
    public class DisconnectEventArgs : EventArgs {
        public DisconnectEventArgs(IGameState state, string reason) {
            State = state;
            Reason = reason ?? string.Empty;
        }

        public IGameState State { get; private set; }

        public string Reason { get; private set; }
    }
}
