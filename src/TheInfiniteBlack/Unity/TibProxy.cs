using System;
using System.Net.Sockets;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Library.Network;
using UnityEngine;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Bridges the library's game state and the scenes: it logs in or creates an account over a
    /// socket to the game server, pumps the server's commands into the game state every frame, and
    /// raises each event the library shows as the matching on…Event for the UI.
    /// </summary>
    public partial class TibProxy : MonoBehaviour, IUserInterface {
        #region Static

        public static TibProxy Instance { get; private set; }

        /// <summary>
        /// The running game; null until the first login.
        /// </summary>
        public static IGameState gameState { get; protected set; }

        public static ConfigManager accountManager { get; protected set; }

        /// <summary>
        /// The logged-in account's settings; null before login.
        /// </summary>
        public static AccountSettings mySettings {
            get { return (gameState == null) ? null : gameState.MySettings; }
        }

        public static bool UseDevServer { get; private set; }

        #endregion

        #region Settings

        /// <summary>
        /// Host name or address of the game server.
        /// </summary>
        public string serverHost;

        /// <summary>
        /// Host name or address of the development server, used while UseDevServer is set.
        /// </summary>
        public string devServerHost;

        public int serverPort;

        public string clientVersion;

        public DistributionType distribution;

        #endregion

        #region Events

        public event EventHandler<AcceptDeclineWindowEventArgs> onAcceptDeclineWindowsEvent;
        public event EventHandler<ChatEventArgs> onChatEvent;
        public event EventHandler<DisconnectEventArgs> onDisconnectEvent;
        public event EventHandler<GameEventArgs> onGameEvent;
        public event EventHandler<InventoryChangedEventArgs> onInventoryChangedEvent;
        public event EventHandler<LocationChangedEventArgs> onLocationChangedEvent;
        public event EventHandler<LoginSuccessEventArgs> onLoginSuccessEvent;
        public event EventHandler<PlayerOnlineStatusChangedEventArgs> onPlayerOnlineStatusChangedEvent;
        public event EventHandler<PopupWindowEventArgs> onPopupWindowEvent;

        #endregion

        public sbyte serverId { get; protected set; }

        public virtual void Login(sbyte serverId, string accountName, string password) {
            StartGame(new LoginRequest(serverId, accountName, password, false, false, clientVersion, distribution));
        }

        public void CreateNewAccount(sbyte serverId, string accountName, string password, bool hardcore) {
            StartGame(new LoginRequest(serverId, accountName, password, true, hardcore, clientVersion, distribution));
        }

        /// <summary>
        /// Ends the running game; with logout set the server is told first.
        /// </summary>
        public void Disconnect(string reason, bool logout) {
            if (_game == null) {
                return;
            }

            this.LogI("Disconnect() - " + reason);
            _game.Disconnect(reason, logout);
        }

        public void SetUseDevServer(bool useDevServer) {
            UseDevServer = useDevServer;
        }

        #region IUserInterface

        public void Show(AcceptDeclineWindowEventArgs e) {
            Raise(onAcceptDeclineWindowsEvent, e);
        }

        /// <summary>
        /// Nothing else returns to the login scene after a lost connection, so this does.
        /// </summary>
        public void Show(DisconnectEventArgs e) {
            Raise(onDisconnectEvent, e);
            SceneManager.Instance.GotoLoginScene();
        }

        /// <summary>
        /// A chat line also goes to the chat listeners.
        /// </summary>
        public void Show(GameEventArgs e) {
            Raise(onGameEvent, e);
            var chat = e as ChatEventArgs;
            if (chat != null) {
                Raise(onChatEvent, chat);
            }
        }

        public void Show(InventoryChangedEventArgs e) {
            Raise(onInventoryChangedEvent, e);
        }

        public void Show(LocationChangedEventArgs e) {
            Raise(onLocationChangedEvent, e);
        }

        public void Show(LoginSuccessEventArgs e) {
            Raise(onLoginSuccessEvent, e);
        }

        public void Show(PlayerOnlineStatusChangedEventArgs e) {
            Raise(onPlayerOnlineStatusChangedEvent, e);
            Raise(onGameEvent, e);
        }

        public void Show(PopupWindowEventArgs e) {
            Raise(onPopupWindowEvent, e);
        }

        #endregion

        private void Awake() {
            Instance = this;
            accountManager = new ConfigManager();
        }

        private void Update() {
            if (_game != null) {
                _game.Update();
            }
        }

        private void OnApplicationQuit() {
            Disconnect("Application Quit", true);
        }

        private void StartGame(LoginRequest request) {
            Disconnect("New Login", true);
            serverId = request.ServerID;

            var host = UseDevServer ? devServerHost : serverHost;
            var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try {
                socket.Connect(host, serverPort);
            }
            catch (SocketException ex) {
                this.LogE(ex);
                socket.Close();
                Show(new PopupWindowEventArgs(null, "Unable to connect to the server.", true));
                return;
            }

            var net = new Network();
            net.Connect(socket);
            _game = new GameState(this, net, accountManager, request);
            gameState = _game;
        }

        private void Raise<T>(EventHandler<T> handler, T e) where T : EventArgs {
            if (handler != null) {
                handler(this, e);
            }
        }

        protected GameState _game;
    }
}
