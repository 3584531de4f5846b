/*
 * Connect must come first, and only once per instance, because _socket is never set back to null.
 * It starts the reader thread; from then on the reader, Send and Disconnect each clear _connected
 * on close or failure. Keep-alive is a two-phase cycle over _aliveClock and _awaitingAlive:
 * TryDoAlive sends and starts waiting, and GotAlive ends the wait and records the round trip as
 * Ping.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// The connection to the game server over a TCP socket. A reader thread parses each line the
    /// server sends into a <see cref="Command"/> and queues it; the game takes them with
    /// GetNextCommand on its own thread. Send writes one line per request.
    /// </summary>
    public class Network : INetwork {
        /// <summary>
        /// Milliseconds between keep-alives.
        /// </summary>
        public const int AliveIntervalMS = 5000;

        /// <summary>
        /// Milliseconds without an answer to a keep-alive after which the connection counts as lost.
        /// </summary>
        public const int AliveTimeoutMS = 30000;

        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        private readonly ConcurrentQueue<Command> _commands = new ConcurrentQueue<Command>();
        private readonly object _sendLock = new object();
        private readonly Stopwatch _aliveClock = new Stopwatch();
        private Socket _socket;
        private NetworkStream _stream;
        /// <summary>
        /// Volatile because the reader thread clears it while the game thread reads it.
        /// </summary>
        private volatile bool _connected;
        /// <summary>
        /// True from sending a keep-alive until its answer arrives; meanwhile _aliveClock measures
        /// time since that send.
        /// </summary>
        private bool _awaitingAlive;

        public bool Connected {
            get { return _connected; }
        }

        public int Ping { get; private set; }

        public void Connect(Socket socket) {
            if (_socket != null) {
                throw new InvalidOperationException("Already connected.");
            }
            _socket = socket;
            // The stream does not own the socket, so disposing it in ReadLoop leaves closing the
            // socket to Disconnect.
            _stream = new NetworkStream(socket, false);
            _connected = socket.Connected;
            // Starts the interval, so the first keep-alive goes out about AliveIntervalMS after
            // connecting.
            _aliveClock.Restart();
            var reader = new Thread(ReadLoop) { IsBackground = true, Name = "Network reader" };
            reader.Start();
        }

        public void Disconnect(string reason) {
            if (_socket == null) {
                return;
            }
            Log.I(this, "Disconnect", reason);
            _connected = false;
            try {
                _socket.Shutdown(SocketShutdown.Both);
            }
            catch (SocketException) {
            }
            catch (ObjectDisposedException) {
            }
            // Closing the socket makes the reader's pending read end or fail, so ReadLoop exits.
            _socket.Close();
        }

        public void Send(INetworkData data) {
            if (!_connected) {
                Log.W(this, "Send", "Not connected, dropped: " + data.Encode());
                return;
            }
            // One request per line: the encoded text plus a newline, as UTF-8 without a byte order
            // mark.
            var bytes = Utf8.GetBytes(data.Encode() + "\n");
            try {
                // The lock keeps lines sent from several threads from interleaving in the stream.
                lock (_sendLock) {
                    _stream.Write(bytes, 0, bytes.Length);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException) {
                Log.W(this, "Send", ex.Message);
                // A failed write marks the connection lost; the request is not retried.
                _connected = false;
            }
        }

        public Command GetNextCommand() {
            Command command;
            // Never blocks: returns null when the queue is empty, so a caller drains it by looping
            // until null.
            return _commands.TryDequeue(out command) ? command : null;
        }

        public void TryDoAlive(IGameState state) {
            if (!_connected) {
                return;
            }
            if (_awaitingAlive) {
                // Example: a keep-alive sent at 5000 ms with no answer brings a disconnect on the
                // first call after 35000 ms, since the check runs only when this method is called.
                if (_aliveClock.ElapsedMilliseconds > AliveTimeoutMS) {
                    Disconnect("Server not responding.");
                }
                return;
            }
            if (_aliveClock.ElapsedMilliseconds >= AliveIntervalMS) {
                _awaitingAlive = true;
                _aliveClock.Restart();
                Send(new Request(Protocol.Alive));
            }
        }

        public void GotAlive(IGameState state) {
            if (!_awaitingAlive) {
                return;
            }
            // Round trip in ms, because the clock restarted when the keep-alive was sent; an
            // answer when none is awaited is ignored above.
            Ping = (int)_aliveClock.ElapsedMilliseconds;
            _awaitingAlive = false;
            // Restarting here makes the next keep-alive go out AliveIntervalMS after this answer.
            _aliveClock.Restart();
        }

        private void ReadLoop() {
            try {
                using (var reader = new StreamReader(_stream, Utf8, false)) {
                    string line;
                    // ReadLine returns null when the server closes the stream, which ends the loop
                    // normally; empty lines never reach Command.Parse.
                    while ((line = reader.ReadLine()) != null) {
                        if (line.Length > 0) {
                            _commands.Enqueue(Command.Parse(line));
                        }
                    }
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException || ex is SocketException) {
                Log.D(this, "ReadLoop", ex.Message);
            }
            // Reached on both a clean close and a read failure.
            _connected = false;
        }
    }
}
