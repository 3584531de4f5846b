// Stand-in for the game's server (a host we do not rebuild), listening on loopback only. It speaks the
// library's line protocol (tab-separated fields, one message per line), keeps a small world (accounts, online
// sessions, open questions) and applies each request to it. Logs go to standard error only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Server {
    /// <summary>
    /// The game-server stand-in: accepts clients, handles LOGIN, CREATE, ALIVE, ANSWER, CHAT, PCHAT and LOGOUT (chat in GameServer.Chat),
    /// and lets the start and tests kick players, show popups and ask questions.
    /// </summary>
    public partial class GameServer {
        /// <summary>Ship class of a new account (a ShipClass enum name of the library).</summary>
        public const string StarterShipClass = "AXON";
        /// <summary>Earth, zero-based (the sector the library calls IsSol).</summary>
        public const int EarthX = 39;
        public const int EarthY = 39;
        public const int MapSize = 80;

        private delegate void QuestionAction(ServerSession session, bool accept);

        private class Question {
            public string AccountName;
            public QuestionAction Action;
        }

        private readonly object _lock = new object();
        private readonly ServerAccountStore _accounts;
        private readonly List<ServerSession> _sessions = new List<ServerSession>();
        private readonly Dictionary<string, ServerSession> _online =
            new Dictionary<string, ServerSession>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<int, Question> _questions = new Dictionary<int, Question>();
        private readonly Random _random = new Random();
        private TcpListener _listener;
        private int _nextSessionId = 1;
        private int _nextQuestionId = 1;

        public GameServer(string dataFolder) {
            _accounts = new ServerAccountStore(dataFolder);
        }

        /// <summary>The bound port (after Start).</summary>
        public int Port { get; private set; }

        public void Start(IPAddress address, int port) {
            _listener = new TcpListener(address, port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            Thread thread = new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer accept" };
            thread.Start();
            Log("listening on " + address + ":" + Port);
        }

        /// <summary>Closes the listener and every client, and saves the accounts.</summary>
        public void Stop() {
            if (_listener != null) {
                _listener.Stop();
                _listener = null;
            }
            List<ServerSession> sessions;
            lock (_lock) {
                sessions = new List<ServerSession>(_sessions);
            }
            foreach (ServerSession session in sessions) {
                session.Close();
            }
            lock (_lock) {
                _accounts.Save();
            }
            Log("stopped");
        }

        public bool IsOnline(string name) {
            lock (_lock) {
                return name != null && _online.ContainsKey(name);
            }
        }

        /// <summary>Sends DISCONNECT with the reason to the player and closes the connection.</summary>
        public void Kick(string name, string reason) {
            ServerSession session = FindOnline(name);
            if (session != null) {
                Log("kick " + name + ": " + reason);
                session.Disconnect(reason);
            }
        }

        public void SendPopup(string name, string text, bool canClose) {
            ServerSession session = FindOnline(name);
            if (session != null) {
                session.Send("POPUP", canClose, text);
            }
        }

        /// <summary>Sends a QUESTION to the player; the answer is only logged. Returns the question id, -1 if offline.</summary>
        public int Ask(string name, string text) {
            lock (_lock) {
                ServerSession session = FindOnline(name);
                if (session == null) {
                    return -1;
                }
                return AskQuestion(session, text, (s, accept) => Log(s.Account.Name + " answered " + (accept ? "yes" : "no")));
            }
        }

        private void AcceptLoop() {
            TcpListener listener = _listener;
            while (true) {
                TcpClient client;
                try {
                    client = listener.AcceptTcpClient();
                } catch (SocketException) {
                    return;
                } catch (ObjectDisposedException) {
                    return;
                }
                client.NoDelay = true;
                ServerSession session;
                lock (_lock) {
                    session = new ServerSession(this, client, _nextSessionId++);
                    _sessions.Add(session);
                }
                Log("session " + session.Id + " connected from " + client.Client.RemoteEndPoint);
                session.Start();
            }
        }

        /// <summary>Called by a session when it closes: it is no longer online.</summary>
        internal void Forget(ServerSession session) {
            lock (_lock) {
                _sessions.Remove(session);
                _moveReady.Remove(session);
                if (session.Account != null) {
                    LeaveWorld(session);
                    ServerSession current;
                    if (_online.TryGetValue(session.Account.Name, out current) && current == session) {
                        _online.Remove(session.Account.Name);
                        AnnounceOnline(session, false);
                    }
                    _accounts.Save();
                }
            }
            Log("session " + session.Id + " closed");
        }

        /// <summary>Applies one request (the fields of one line) to the world.</summary>
        internal void Handle(ServerSession session, string[] f) {
            lock (_lock) {
                string name = f[0];
                if (name == "ALIVE") {
                    session.Send("ALIVE");
                    // A new player is offered the jump once its client is alive in the world.
                    if (session.Account != null && session.NewPlayer) {
                        session.NewPlayer = false;
                        AskQuestion(session, "Jump to Earth to start your journey?", JumpToEarth);
                    }
                } else if (name == "LOGIN" || name == "CREATE") {
                    if (session.Account != null) {
                        Log("session " + session.Id + ": " + name + " ignored, already logged in");
                    } else if (name == "LOGIN") {
                        Login(session, Field(f, 2), Field(f, 3));
                    } else {
                        Create(session, Field(f, 2), Field(f, 3), Field(f, 4) == "1");
                    }
                } else if (session.Account == null) {
                    Log("session " + session.Id + ": " + name + " ignored before login");
                } else if (name == "ANSWER") {
                    Answer(session, ParseInt(Field(f, 1)), Field(f, 2) == "1");
                } else if (name == "CHAT") {
                    Chat(session, Field(f, 1), Field(f, 2));
                } else if (name == "PCHAT") {
                    PrivateChat(session, Field(f, 1), Field(f, 2));
                } else if (name == "PURCHASE" && Field(f, 1) == "FullRepair") { FullRepair(session);
                } else if (name == "MOVE") {
                    Move(session, ParseInt(Field(f, 1)), ParseInt(Field(f, 2)), Field(f, 3) == "1");
                } else if (name == "PURCHASE" && JumpCosts.ContainsKey(Field(f, 1))) {
                    Jump(session, Field(f, 1));
                } else if (name == "PURCHASE" && Store.ContainsKey(Field(f, 1))) {
                    Purchase(session, Field(f, 1));
                } else if (name == "SUSPEND") {
                    Suspend(session, Field(f, 1));
                } else if (name == "ATTACK") { Attack(session, ParseInt(Field(f, 1)));
                } else if (name == "FOLLOW") { Follow(session, ParseInt(Field(f, 1)));
                } else if (name == "REPAIR") { Repair(session, ParseInt(Field(f, 1)));
                } else if (name == "REPAIRWITH") { RepairWith(session, ParseInt(Field(f, 1)));
                } else if (name == "RJETTISON") { JettisonResources(session, f);
                } else if (name == "RTRANSFER") { TransferResources(session, f);
                } else if (ItemRequests.Contains(name)) { HandleItem(session, name, f);
                } else if (TradeRequests.Contains(name)) { HandleTrade(session, name, f);
                } else if (AuctionRequests.Contains(name)) { HandleAuction(session, name, f);
                } else if (name == "LOGOUT") {
                    Log(session.Account.Name + " logged out");
                    session.Close();
                } else {
                    Log("session " + session.Id + ": unknown message " + name);
                }
            }
        }

        private void Create(ServerSession session, string name, string password, bool hardcore) {
            if (name.Trim().Length == 0 || password.Length == 0) {
                Refuse(session, "Account name and password required.");
                return;
            }
            ServerAccount account = _accounts.Create(name.Trim(), password, hardcore, StarterShipClass,
                _random.Next(MapSize), _random.Next(MapSize));
            if (account == null) {
                Refuse(session, "Account name already taken.");
                return;
            }
            Log("created " + account.Name + " (player " + account.PlayerId + ") at " + account.X + "," + account.Y);
            EnterWorld(session, account);
            session.NewPlayer = true;
        }

        private void Login(ServerSession session, string name, string password) {
            ServerAccount account = _accounts.Find(name.Trim());
            if (account == null || account.Password != password) {
                Refuse(session, "Invalid account name or password.");
                return;
            }
            ServerSession older = FindOnline(account.Name);
            if (older != null) {
                older.Disconnect("Logged in from another location.");
            }
            Log(account.Name + " logged in (session " + session.Id + ")");
            EnterWorld(session, account);
        }

        /// <summary>ACCOUNT, PLAYER (own, then others in the sector), SHIP, WELCOME, LOCATION, then the store
        /// (BANK, BUYABLES), the corp (PLAYER of its online members, CORP) and the own auctions (AUCTION).</summary>
        private void EnterWorld(ServerSession session, ServerAccount account) {
            session.Account = account;
            _online[account.Name] = session;
            session.Send("ACCOUNT", account.Name, account.Hardcore);
            SendPlayer(session, account);
            foreach (ServerSession other in _online.Values) {
                if (other != session && SameSector(other.Account, account)) {
                    SendPlayer(session, other.Account);
                }
            }
            SendChatWorld(session);
            session.Send("SHIP", account.ShipEntityId, account.PlayerId, account.ShipClass, account.Level,
                account.MaxHull, account.MaxHull);
            SendItems(session);
            session.Send("WELCOME", account.PlayerId, account.ShipEntityId);
            SendLocation(session);
            SendStore(session);
            SendCorp(session);
            SendAuctions(session);
            AnnounceOnline(session, true);
        }

        private void JumpToEarth(ServerSession session, bool accept) {
            ServerAccount account = session.Account;
            if (accept) {
                Log(account.Name + " jumped to Earth");
                MoveTo(session, EarthX, EarthY, false);
            } else {
                session.Send("POPUP", true, "You stay in sector " + (account.X + 1) + "," + (account.Y + 1) + ".");
            }
        }

        private void Answer(ServerSession session, int questionId, bool accept) {
            Question question;
            if (!_questions.TryGetValue(questionId, out question)
                || !string.Equals(question.AccountName, session.Account.Name, StringComparison.OrdinalIgnoreCase)) {
                Log(session.Account.Name + ": answer to unknown question " + questionId);
                return;
            }
            _questions.Remove(questionId);
            question.Action(session, accept);
        }

        private int AskQuestion(ServerSession session, string text, QuestionAction action) {
            int id = _nextQuestionId++;
            _questions[id] = new Question { AccountName = session.Account.Name, Action = action };
            session.Send("QUESTION", id, text);
            return id;
        }

        private void Refuse(ServerSession session, string message) {
            Log("session " + session.Id + " refused: " + message);
            session.Send("REFUSED", message);
            session.Close();
        }

        private static void SendPlayer(ServerSession session, ServerAccount account) {
            SendPlayer(session, account, true);
        }

        private static void SendPlayer(ServerSession session, ServerAccount account, bool online) {
            session.Send("PLAYER", account.PlayerId, account.Name, online, account.X, account.Y, account.Rift, account.Corp, account.Rank);
        }

        private void SendLocation(ServerSession session) {
            SendMap(session);
            // The sector's entities come before its LOCATION, so the location's change shows them.
            SendSector(session);
        }

        private ServerSession FindOnline(string name) {
            lock (_lock) {
                ServerSession session;
                return name != null && _online.TryGetValue(name, out session) ? session : null;
            }
        }

        private static bool SameSector(ServerAccount a, ServerAccount b) {
            return a.X == b.X && a.Y == b.Y && a.Rift == b.Rift;
        }

        private static string Field(string[] fields, int index) {
            return index < fields.Length ? fields[index] : "";
        }

        private static int ParseInt(string text) {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : -1;
        }

        private static void Log(string text) {
            Console.Error.WriteLine("[Server] " + text);
        }
    }
}
