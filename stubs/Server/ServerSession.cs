// Stand-in for the game's server (a host we do not rebuild): one client connection of the server stand-in,
// which listens on loopback only. Reads tab-separated request lines on its own thread and hands them to the server.
using System;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server {
    /// <summary>
    /// One connected client: its socket, the line writer and (after LOGIN/CREATE) the account it plays.
    /// </summary>
    public class ServerSession {
        private readonly GameServer _server;
        private readonly TcpClient _client;
        private readonly StreamWriter _writer;
        private readonly object _sendLock = new object();
        private bool _closed;

        public ServerSession(GameServer server, TcpClient client, int id) {
            _server = server;
            _client = client;
            Id = id;
            _writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
        }

        public int Id { get; private set; }

        /// <summary>The logged-in account, null before LOGIN/CREATE succeeded.</summary>
        public ServerAccount Account { get; set; }

        /// <summary>Set for an account created on this connection until it is offered the jump to Earth.</summary>
        public bool NewPlayer { get; set; }

        public void Start() {
            Thread thread = new Thread(ReadLoop) { IsBackground = true, Name = "ServerSession " + Id };
            thread.Start();
        }

        private void ReadLoop() {
            try {
                StreamReader reader = new StreamReader(_client.GetStream(), new UTF8Encoding(false));
                string line;
                while (!_closed && (line = reader.ReadLine()) != null) {
                    line = line.TrimEnd('\r');
                    if (line.Length > 0) {
                        _server.Handle(this, line.Split('\t'));
                    }
                }
            } catch (IOException) {
            } catch (ObjectDisposedException) {
            } catch (Exception e) {
                Console.Error.WriteLine("[Server] session " + Id + " failed: " + e);
            }
            Close();
        }

        /// <summary>Sends one message: the name and its fields, tab-separated, one line.</summary>
        public void Send(string name, params object[] fields) {
            StringBuilder line = new StringBuilder(name);
            foreach (object field in fields) {
                line.Append('\t');
                line.Append(Encode(field));
            }
            lock (_sendLock) {
                if (_closed) {
                    return;
                }
                try {
                    _writer.WriteLine(line.ToString());
                } catch (Exception e) {
                    Console.Error.WriteLine("[Server] session " + Id + " send failed: " + e.Message);
                }
            }
        }

        /// <summary>Sends DISCONNECT with the reason, then closes.</summary>
        public void Disconnect(string reason) {
            Send("DISCONNECT", reason);
            Close();
        }

        /// <summary>Closes the socket (once) and lets the server forget the session.</summary>
        public void Close() {
            lock (_sendLock) {
                if (_closed) {
                    return;
                }
                _closed = true;
            }
            try {
                _client.Client.Shutdown(SocketShutdown.Send);
            } catch (Exception) {
            }
            _client.Close();
            _server.Forget(this);
        }

        private static string Encode(object field) {
            if (field is bool) {
                return (bool)field ? "1" : "0";
            }
            string text = Convert.ToString(field, CultureInfo.InvariantCulture) ?? "";
            return text.Replace('\t', ' ').Replace('\r', ' ').Replace('\n', ' ');
        }
    }
}
