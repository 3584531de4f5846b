using System;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// The login is complete: the own player, ship and settings are known.
    /// </summary>
    public class LoginSuccessEventArgs : EventArgs {
        public LoginSuccessEventArgs(IGameState state) {
        }
    }
}
