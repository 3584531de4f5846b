/*
 * INetwork stub with no transport: it reports itself as connected, treats connect, send and
 * keep-alive calls as no-ops, and never yields a command.
 */
using System.Net.Sockets;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Network;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Unity {
    public class MockNetwork : INetwork {
        public MockNetwork() {
        }

        public byte[] IV { get; set; }

        public bool Connected {
            get { return true; }
        }

        /// <summary>
        /// Never assigned here, so it stays 0.
        /// </summary>
        public int Ping { get; private set; }

        public void TryDoAlive( IGameState state ) {
        }

        public void GotAlive( IGameState state ) {
        }

        public void Connect( Socket socket ) {
        }

        public void Disconnect( string reason ) {
        }

        public void Send( INetworkData data ) {
        }

        /// <summary>
        /// Always returns null, so a caller polling for commands receives none.
        /// </summary>
        public Command GetNextCommand() {
            return null;
        }
    }
}
