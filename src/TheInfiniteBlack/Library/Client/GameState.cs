/*
 * Owns the client session: the shared collections, the own player, ship and location, and the
 * disconnect flag that every part of the partial class reads. Commands flow from Update into
 * Apply, which dispatches on the command name to the Apply methods here and in the other parts. A
 * FormatException from any parser drops only that command. A SHIP command before WELCOME supplies
 * the own ship's details, otherwise a bare ship is made; WELCOME then sets IsLoggedIn and calls
 * OnLogin, and before that most requests are ignored. Lose is the single path into the
 * disconnected state.
 */
using System;
using System.Collections.Generic;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Network;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The running game. The constructor sends the login (or account creation) request; the game
    /// then calls Update every frame, which applies the server's commands to the state, keeps the
    /// connection alive and moves along the course. Every change the player should see is shown
    /// through the IUserInterface. Disconnect ends the game.
    /// </summary>
    public partial class GameState : IGameState {
        /// <summary>
        /// How many private-chat partners GetNextReply cycles through.
        /// </summary>
        public const int MaxReplies = 10;

        private readonly IUserInterface _ui;
        private readonly INetwork _net;
        private readonly AccountManager _accounts;
        private readonly LoginRequest _login;
        private readonly MapCollection _map;
        private readonly CourseController _course;
        private readonly Dictionary<string, ClientCorporation> _corporations = new Dictionary<string, ClientCorporation>();
        /// <summary>
        /// Recent private-chat partners, newest first, with no duplicates ignoring case;
        /// _replyIndex is the position GetNextReply cycles from.
        /// </summary>
        private readonly List<string> _replies = new List<string>();
        private LocalEntities _local;
        private PlayerCollection _players;
        private Sector _myLoc;
        private Account _myAccount;
        private ClientPlayer _myPlayer;
        private Ship _myShip;
        /// <summary>
        /// The ship from a SHIP command, held until WELCOME takes it.
        /// </summary>
        private Ship _arrivedShip;
        private AccountSettings _mySettings;
        private int _replyIndex;
        /// <summary>
        /// Once set, never cleared, so this instance cannot reconnect.
        /// </summary>
        private bool _disconnected;

        public GameState(IUserInterface ui, INetwork net, AccountManager accounts, LoginRequest login) {
            _ui = ui;
            _net = net;
            _accounts = accounts;
            _login = login;
            _map = new MapCollection();
            _players = new PlayerCollection(this);
            _local = new LocalEntities(this);
            _course = new CourseController(this);
            // Account creation also sends the hardcore flag; both requests carry the client
            // version.
            if (login.NewAccount) {
                _net.Send(new Request(Protocol.Create, login.ServerID, login.Name, login.Password, login.Hardcore, login.ClientVersion));
            }
            else {
                _net.Send(new Request(Protocol.Login, login.ServerID, login.Name, login.Password, login.ClientVersion));
            }
        }

        #region State

        public bool IsLoggedIn { get; private set; }

        public INetwork Net {
            get { return _net; }
        }

        public AccountSettings MySettings {
            get { return _mySettings; }
        }

        public ClientPlayer MyPlayer {
            get { return _myPlayer; }
        }

        public Ship MyShip {
            get { return _myShip; }
        }

        public Sector MyLoc {
            get { return _myLoc; }
        }

        public LocalEntities Local {
            get { return _local; }
        }

        public PlayerCollection Players {
            get { return _players; }
        }

        public CourseController Course {
            get { return _course; }
        }

        public MapCollection Map {
            get { return _map; }
        }

        #endregion

        #region Loop

        /// <summary>
        /// Applies every waiting command, sends a keep-alive when due and moves along the course.
        /// When the connection is found lost, shows the disconnect once. Does nothing after the
        /// disconnect.
        /// </summary>
        public void Update() {
            if (_disconnected) {
                return;
            }
            // Read before draining: commands that came before the connection closed are all queued.
            var connected = _net.Connected;
            Command command;
            // Stops partway through the queue when a command disconnects (REFUSED or DISCONNECT),
            // leaving the rest unapplied.
            while (!_disconnected && (command = _net.GetNextCommand()) != null) {
                Apply(command);
            }
            if (_disconnected) {
                return;
            }
            // A lost connection is reported only after the queue is drained, so a final DISCONNECT
            // with its own reason wins over "Connection lost.".
            if (!connected) {
                Lose("Connection lost.");
                return;
            }
            // Keep-alives are handled even before login.
            _net.TryDoAlive(this);
            if (IsLoggedIn) {
                _course.Update();
                ShowStatusChanges();
            }
        }

        /// <summary>
        /// Ends the game: with logout the server is told first (LOGOUT); then the connection is
        /// closed and the disconnect shown. Does nothing when already disconnected.
        /// </summary>
        public void Disconnect(string reason, bool logout) {
            if (_disconnected) {
                return;
            }
            // LOGOUT is skipped when the connection is already closed.
            if (logout && _net.Connected) {
                _net.Send(new Request(Protocol.Logout));
            }
            Lose(reason);
        }

        private void Lose(string reason) {
            if (_disconnected) {
                return;
            }
            // Set before anything else, so any nested Lose or Disconnect during the following
            // steps returns at once.
            _disconnected = true;
            _net.Disconnect(reason);
            // Accounts are saved only if login completed. IsLoggedIn is cleared last, so listeners
            // to the disconnect event still see the logged-in state.
            if (IsLoggedIn) {
                _accounts.SaveAll();
            }
            _ui.Show(new DisconnectEventArgs(this, reason));
            IsLoggedIn = false;
        }

        private void Apply(Command c) {
            try {
                switch (c.Name) {
                    case Protocol.Refused:
                        // The reason is shown as a popup, then the session ends with the same
                        // reason.
                        _ui.Show(new PopupWindowEventArgs(this, c.GetString(0), true));
                        Lose(c.GetString(0));
                        break;
                    case Protocol.Account:
                        // OnLogin uses this account and looks one up by the login name only if
                        // none was set here.
                        _myAccount = _accounts.GetAccount(c.GetString(0));
                        _myAccount.Hardcore = c.GetBool(1);
                        break;
                    case Protocol.Player:
                        ApplyPlayer(c);
                        break;
                    case Protocol.Ship:
                        // Fields: 0 ship ID, 1 owner player ID, 2 class, 3 value passed to Set, 4
                        // and 5 hull.
                        _arrivedShip = new Ship(this, c.GetInt(0));
                        _arrivedShip.Set(_players.GetOrAdd(c.GetInt(1)), ParseEnum<ShipClass>(c.GetString(2)), c.GetFloat(3));
                        _arrivedShip.SetHull(c.GetInt(4), c.GetInt(5));
                        break;
                    case Protocol.Welcome:
                        ApplyWelcome(_players.GetOrAdd(c.GetInt(0)), c.GetInt(1));
                        break;
                    case Protocol.Location:
                        ApplyLocation(GetSector(c, 0));
                        break;
                    case Protocol.Popup:
                        _ui.Show(new PopupWindowEventArgs(this, c.GetString(1), c.GetBool(0)));
                        break;
                    case Protocol.Question:
                        _ui.Show(new AcceptDeclineWindowEventArgs(this, c.GetInt(0), c.GetString(1)));
                        break;
                    case Protocol.Chat:
                        ApplyChat(ParseEnum<ChatType>(c.GetString(0)), c.GetString(1), c.GetString(2), c.GetString(3));
                        break;
                    case Protocol.Inventory: ApplyInventory(c); break;
                    case Protocol.Moderators:
                        GameSettings.SetModerators(c.Args);
                        break;
                    case Protocol.Bank: ApplyBank(c); break;
                    case Protocol.Buyables: ApplyBuyables(c); break;
                    case Protocol.Corp: ApplyCorp(GetCorporation(c.GetString(0)), c.GetString(1), c.GetBool(2)); break;
                    case Protocol.Entities: ApplyEntities(); break;
                    case Protocol.Enter: ApplyEnter(c); break;
                    case Protocol.ShipData: ApplyShipData(c); break;
                    case Protocol.Exit: ApplyExit(c); break;
                    case Protocol.Hull: ApplyHull(c); break;
                    case Protocol.Combat: ApplyCombat(c); break;
                    case Protocol.Target: ApplyTarget(c); break;
                    case Protocol.CooldownStart: ApplyCooldown(c); break;
                    case Protocol.Sector: ApplySector(c); break;
                    case Protocol.Harvest: ApplyHarvest(c); break;
                    case Protocol.StarPort: ApplyStarPort(c); break;
                    case Protocol.Planet: ApplyPlanet(c); break;
                    case Protocol.Garrison: ApplyGarrison(c); break;
                    case Protocol.Ships: ApplyShips(c); break;
                    case Protocol.Trade: ApplyTrade(c); break;
                    case Protocol.TradeFailed: _ui.Show(new TradeFailedEventArgs(this, c.GetString(0))); break;
                    case Protocol.Auction: ApplyAuction(c); break;
                    case Protocol.AuctionEnd: ApplyAuctionEnd(c.GetInt(0)); break;
                    case Protocol.Alive:
                        _net.GotAlive(this);
                        break;
                    case Protocol.Disconnect:
                        Lose(c.GetString(0));
                        break;
                    default:
                        Log.W(this, "Apply", "Unknown command: " + c);
                        break;
                }
            }
            catch (FormatException ex) {
                // Steps the failed command took before the exception stay applied; for example, an
                // ENTER may already have updated the entity.
                Log.W(this, "Apply", ex.Message + " in: " + c);
            }
        }

        private void ApplyPlayer(Command c) {
            var player = _players.GetOrAdd(c.GetInt(0));
            // Read before the update so a change in online status can be detected.
            var wasOnline = player.Online;
            var online = c.GetBool(2);
            player.SetName(c.GetString(1));
            player.Online = online;
            // A player who went offline is in no sector.
            player.Location = online ? GetSector(c, 3) : null;
            player.MyCorporation = GetCorporation(c.GetString(6));
            player.Rank = ParseEnum<CorpRankType>(c.GetString(7));
            // Online changes are shown only after login, so player data sent during login is not
            // announced.
            if (IsLoggedIn && wasOnline != online) {
                _ui.Show(new PlayerOnlineStatusChangedEventArgs(this, player, online));
            }
        }

        private void ApplyWelcome(ClientPlayer player, int shipId) {
            var ship = _arrivedShip;
            // A missing SHIP, or one for another ID, gives a bare ship with class None.
            if (ship == null || ship.ID != shipId) {
                ship = new Ship(this, shipId);
                ship.Set(player, ShipClass.None, 0);
            }
            _arrivedShip = null;
            IsLoggedIn = true;
            // IsLoggedIn is already true when OnLogin runs.
            OnLogin(player, ship);
        }

        private void ApplyLocation(Sector sector) {
            // A LOCATION ends any sector listing started by ENTITIES.
            _listingSector = false;
            _myLoc = sector;
            if (_myPlayer != null) {
                _myPlayer.Location = sector;
            }
            See(sector);
            _course.OnLocationChanged(sector);
            _ui.Show(new LocationChangedEventArgs(this));
            _ui.Show(new StatusEventArgs(this, GameEventType.Location, RelationType.Self, "You are in " + sector + "."));
        }

        /// <summary>
        /// Lines from ignored players are dropped.
        /// </summary>
        private void ApplyChat(ChatType type, string sender, string receiver, string text) {
            if (_mySettings != null && _mySettings.Social.IsIgnored(sender)) {
                return;
            }
            if (type == ChatType.Private) {
                // The partner is the receiver when the own player sent the line, and the sender
                // otherwise.
                AddReply(_myPlayer != null && sender == _myPlayer.Name ? receiver : sender);
            }
            _ui.Show(new ChatEventArgs(this, text, receiver, sender, type));
        }

        /// <summary>
        /// The own player and ship are known: remembers the character (and the password when the
        /// system settings say so) with the account, saves, and shows the login success.
        /// </summary>
        protected virtual void OnLogin(ClientPlayer player, Ship ship) {
            _myPlayer = player;
            _myShip = ship;
            // If no LOCATION came before login, the player's reported sector becomes the own
            // location and is marked seen.
            if (_myLoc == null && player.Location != null) {
                _myLoc = player.Location;
                See(_myLoc);
            }
            // Added directly because ENTER may not have delivered the own ship.
            _local.Add(ship);
            if (_myAccount == null) {
                _myAccount = _accounts.GetAccount(_login.Name);
            }
            _mySettings = _myAccount.Settings;
            var remember = _accounts.systemSettings.RememberPassword;
            _myAccount.RememberPassword = remember;
            // The password is stored only when RememberPassword is on, and cleared otherwise.
            _myAccount.Password = remember ? _login.Password : string.Empty;
            var character = _myAccount.GetCharacter(_login.ServerID);
            character.Name = player.Name;
            character.Level = ship.Level;
            character.Ship = ship.Class;
            character.Corporation = player.MyCorporation == null ? string.Empty : player.MyCorporation.Name;
            character.LastActivity = DateTime.Now;
            _accounts.SaveAll();
            RequestWatchedAuctions();
            _ui.Show(new LoginSuccessEventArgs(this));
        }

        #endregion

        #region Requests

        /// <summary>
        /// Cycles from newest to oldest and wraps: with partners [A, B], calls return A, B, A.
        /// AddReply resets the cycle to the newest.
        /// </summary>
        public string GetNextReply() {
            if (_replies.Count == 0) {
                return string.Empty;
            }
            var reply = _replies[_replyIndex % _replies.Count];
            _replyIndex++;
            return reply;
        }

        /// <summary>
        /// Sends a chat line to a channel. A line "/name text" is private chat to name, in any
        /// channel (private chat also goes through DoPrivateChat).
        /// </summary>
        public void DoChat(string text, ChatType type) {
            // The private type is refused here; private lines go only through the slash form or
            // DoPrivateChat.
            if (!IsLoggedIn || string.IsNullOrWhiteSpace(text) || type == ChatType.Private) {
                return;
            }
            if (text.StartsWith("/")) {
                var space = text.IndexOf(' ');
                // At least one name character is needed. "/bob hi" sends "hi" to bob, while "/ hi"
                // or "/bob" with no text sends nothing.
                if (space > 1) {
                    DoPrivateChat(text.Substring(space + 1), text.Substring(1, space - 1));
                }
                return;
            }
            _net.Send(new Request(Protocol.Chat, type, text));
        }

        /// <summary>
        /// Sends a private chat line; the server sends it back to the own chat too.
        /// </summary>
        public void DoPrivateChat(string text, string receiver) {
            if (!IsLoggedIn || string.IsNullOrWhiteSpace(text) || string.IsNullOrWhiteSpace(receiver)
                || string.Equals(receiver, _myPlayer.Name, StringComparison.OrdinalIgnoreCase)) {
                return;
            }
            _net.Send(new Request(Protocol.PrivateChat, receiver, text));
        }

        public void DoPurchase(PurchaseItem item) {
            if (IsLoggedIn && item != null) { _net.Send(new Request(Protocol.Purchase, item.Name)); }
        }

        public void DoRepair(PlayerCombatEntity target) {
            if (IsLoggedIn && target != null) { _net.Send(new Request(Protocol.Repair, target.ID)); }
        }

        /// <summary>
        /// Repairs at the starport of the own sector.
        /// </summary>
        public void DoRepairWith(StarPort starPort) {
            if (IsLoggedIn && starPort != null && starPort == _local.StarPort) { _net.Send(new Request(Protocol.RepairWith, starPort.ID)); }
        }

        #endregion

        #region Helpers

        private void AddReply(string name) {
            // Empty names and the own name are skipped. An existing entry, matched ignoring case,
            // moves to the front, and an eleventh entry is dropped from the end.
            if (string.IsNullOrEmpty(name) || (_myPlayer != null && name == _myPlayer.Name)) {
                return;
            }
            _replies.RemoveAll(r => string.Equals(r, name, StringComparison.OrdinalIgnoreCase));
            _replies.Insert(0, name);
            if (_replies.Count > MaxReplies) {
                _replies.RemoveAt(MaxReplies);
            }
            _replyIndex = 0;
        }

        /// <summary>
        /// A visited sector is seen in full, its neighbours by scan.
        /// </summary>
        private static void See(Sector sector) {
            // The visited sector is always set to ManualSeen. Neighbours only move up from
            // Unknown, so a neighbour already ManualSeen stays so.
            sector.Visibility = SectorVisibility.ManualSeen;
            foreach (var neighbour in sector.Neighbours) {
                if (neighbour.Visibility == SectorVisibility.Unknown) {
                    neighbour.Visibility = SectorVisibility.ScanSeen;
                }
            }
        }

        /// <summary>
        /// The sector from the fields x, y, rift starting at index i.
        /// </summary>
        private Sector GetSector(Command c, int i) {
            // A sector outside the map becomes a FormatException, so Apply drops the command.
            var sector = _map.Get(c.GetInt(i), c.GetInt(i + 1), c.GetBool(i + 2));
            if (sector == null) {
                throw new FormatException("Sector outside the map");
            }
            return sector;
        }

        private ClientCorporation GetCorporation(string name) {
            if (string.IsNullOrEmpty(name)) {
                return null;
            }
            ClientCorporation corporation;
            // One ClientCorporation per exact name, created on first use and kept for the session.
            if (!_corporations.TryGetValue(name, out corporation)) {
                corporation = new ClientCorporation(this, name);
                _corporations.Add(name, corporation);
            }
            return corporation;
        }

        private static T ParseEnum<T>(string name) where T : struct {
            T value;
            // IsDefined rejects numeric strings that TryParse accepts, such as "99" when no member
            // has that value. Matching is case-sensitive.
            if (!Enum.TryParse(name, false, out value) || !Enum.IsDefined(typeof(T), value)) {
                throw new FormatException(string.Format("Not a {0}: {1}", typeof(T).Name, name));
            }
            return value;
        }

        #endregion
    }
}
