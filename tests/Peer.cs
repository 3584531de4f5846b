/*
 * Opens a plain TCP connection to the local game server, creates an account by sending a create
 * line, and waits until the server lists the name online; a background thread stores every
 * received line for Got to look up, and Dispose closes the socket.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests {
    /// <summary>
    /// A second player: a plain connection that logs in (creates the account, and waits
    /// until it is online) and keeps every line the server sends.
    /// </summary>
    public sealed class Peer : IDisposable {
        private readonly TcpClient _client;
        private readonly StreamWriter _writer;
        private readonly List<string> _lines = new List<string>();

        public Peer(Game game, string name, bool hardcore = false) {
            _client = new TcpClient("127.0.0.1", game.scenes.server.Port);
            // UTF-8 with no byte order mark, newline-only line ends and AutoFlush make each Send
            // go out at once as one line.
            _writer = new StreamWriter(_client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
            var reader = new StreamReader(_client.GetStream());
            new Thread(() => {
                try {
                    string line;
                    while ((line = reader.ReadLine()) != null) {
                        // Lines are added under a lock because Got reads the list from the test
                        // thread; the loop ends at end of stream or when closing the socket makes
                        // the read throw.
                        lock (_lines) { _lines.Add(line); }
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            Send("CREATE", "0", name, "pw", hardcore ? "1" : "0", "test");
            game.Until(() => game.scenes.server.IsOnline(name));
        }

        public void Send(params string[] fields) {
            // Fields are joined with tabs into one line.
            _writer.WriteLine(string.Join("\t", fields));
        }

        public bool Got(string line) {
            lock (_lines) { return _lines.Contains(line); }
        }

        public void Dispose() {
            _client.Close();
        }
    }
}
