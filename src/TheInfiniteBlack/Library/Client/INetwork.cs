using TheInfiniteBlack.Library.Network;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The connection to the game server: sends requests and queues the server's commands.
    /// </summary>
    public interface INetwork {
        bool Connected { get; }

        /// <summary>
        /// Milliseconds the last keep-alive took to come back.
        /// </summary>
        int Ping { get; }

        /// <summary>
        /// Sends a keep-alive when one is due.
        /// </summary>
        void TryDoAlive(IGameState state);

        /// <summary>
        /// The server answered the keep-alive.
        /// </summary>
        void GotAlive(IGameState state);

        void Disconnect(string reason);

        void Send(INetworkData data);

        /// <summary>
        /// The next command from the server, or null when none is waiting.
        /// </summary>
        Command GetNextCommand();
    }
}
