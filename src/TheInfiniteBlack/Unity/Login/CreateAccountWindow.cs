/*
 * Account-creation form. Five fixed server buttons are bound to ServerInfo status entries by id 0
 * to 4, and turning a button on records that server and saves it as the last server.
 * OnCreateNewAccount requires a selected server and two matching passwords, saves the
 * remember-password choice, and asks TibProxy to create the account. A login-success event then
 * switches to the main game scene. Start runs the first setup, and later re-enables repeat it one
 * frame after OnEnable through a coroutine.
 */
using System.Linq;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using TheInfiniteBlack.Library.Client.Events;

namespace TheInfiniteBlack.Unity.Login 
{
    public class CreateAccountWindow: MonoBehaviour 
    {
        public ServerSelectButton server0;
        public ServerSelectButton server1;
        public ServerSelectButton server2;
        public ServerSelectButton server3;
        public ServerSelectButton server4;
        public UIInput accountNameInput;
        public UIInput passwordInput1;
        public UIInput passwordInput2;
        public UIToggle rememberPasswordToggle;
        public UIToggle hardcoreToggle;

        private bool _isHardcore;
        /// <summary>
        /// Null until a server button turns on; OnCreateNewAccount shows a popup and stops while it
        /// is null.
        /// </summary>
        private ServerStatusInfo _selectedServerInfo;
        /// <summary>
        /// Makes OnServerSelectionChanged ignore toggle callbacks until all five buttons have been
        /// set up.
        /// </summary>
        private bool _isInitialized;
        private bool _isStarted;

        public void OnHardcoreToggle()
        {
            _isHardcore = !_isHardcore;
        }

        public void OnCreateNewAccount()
        {
            if (_selectedServerInfo == null)
            {
                var eArgs = new PopupWindowEventArgs(null, "Must select a server!", true);
                TibProxy.Instance.Show(eArgs);
                return;
            }

            if (!ValidatePasswordFields())
            {
                return;
            }

            var serverId = _selectedServerInfo.id;
            var accountName = accountNameInput.value;
            // Only the second field is read, which ValidatePasswordFields has just checked against
            // the first.
            var password = passwordInput2.value;
            var isHardcore = hardcoreToggle.value;

            TibProxy.accountManager.systemSettings.RememberPassword = rememberPasswordToggle.value;
            TibProxy.Instance.CreateNewAccount(serverId, accountName, password, isHardcore);
        }

        public void OnServerSelectionChanged()
        {
            if (UIToggle.current != null)
            {
                Extensions.LogI(this, "OnServerSelectionChanged() - Processing: " + UIToggle.current.name);
            }
            else
            {
                Extensions.LogI(this, "OnServerSelectionChanged() - UIToggle.current is null");
            }

            if (!_isInitialized)
            {
                return;
            }

            // Changes that turn a button off are ignored, so only the newly selected button
            // updates the selection.
            if (UIToggle.current == null || UIToggle.current.value == false)
            {
                return;
            }

            var toggle = UIToggle.current;
            var button = toggle.GetComponent<ServerSelectButton>();
            _selectedServerInfo = button.serverInfo;
            // Saved as soon as a server is chosen, whether or not an account is then created.
            TibProxy.accountManager.systemSettings.LastServerID = button.serverId;
        }

        public bool ValidatePasswordFields()
        {
            // Fails when either field is empty or they differ, as with "abc" and "abd". Only the
            // confirmation field is cleared.
            if (string.IsNullOrEmpty(passwordInput1.value) 
                || string.IsNullOrEmpty(passwordInput2.value)
                || !passwordInput1.value.Equals(passwordInput2.value))
            {
                passwordInput2.value = string.Empty;
                var eArgs = new PopupWindowEventArgs(TibProxy.gameState, "Password fields required and must match", true);
                TibProxy.Instance.Show(eArgs);
                return false;
            }

            return true;
        }

        protected void InitializeServerButtons()
        {
            Library.Log.D(this, "InitializeServerButtons",
                "LastServerId: " + TibProxy.accountManager.systemSettings.LastServerID);

            // ToDictionary throws if two status entries share an id.
            var serverList = ServerInfo.Instance.serverStatus.ToDictionary(k => k.id, v => v);

            // A missing id leaves its button uninitialized and without the selection handler.
            if (serverList.ContainsKey(0))
            {
                EventDelegate.Add(server0.onToggleChanged, OnServerSelectionChanged);
                server0.Initialize(serverList[0]);
            }

            if (serverList.ContainsKey(1))
            {
                EventDelegate.Add(server1.onToggleChanged, OnServerSelectionChanged);
                server1.Initialize(serverList[1]);
            }

            if (serverList.ContainsKey(2))
            {
                EventDelegate.Add(server2.onToggleChanged, OnServerSelectionChanged);
                server2.Initialize(serverList[2]);
            }

            if (serverList.ContainsKey(3))
            {
                EventDelegate.Add(server3.onToggleChanged, OnServerSelectionChanged);
                server3.Initialize(serverList[3]);
            }

            if (serverList.ContainsKey(4))
            {
                EventDelegate.Add(server4.onToggleChanged, OnServerSelectionChanged);
                server4.Initialize(serverList[4]);
            }

            // Set before the default selection below, so the handler no longer ignores any toggle
            // change that selection raises.
            _isInitialized = true;

            // Defaults to server 4 if it is in the list and open, otherwise to server 3.
            if (server4.serverInfo != null && server4.serverInfo.isOpen)
            {
                server4.isSelected = true;
            }
            else
            {
                server3.isSelected = true;
            }
        }

        private void TibProxy_onLoginSuccessEvent(object sender, LoginSuccessEventArgs e)
        {
            PreInstantiatedSingleton<SceneManager>.Instance.GotoMainGameScene();
        }

        private void Start()
        {
            InitializeServerButtons();
            rememberPasswordToggle.value = TibProxy.accountManager.systemSettings.RememberPassword;
            _isStarted = true;
        }

        /// <summary>
        /// Yielding a value such as 1 makes Unity resume the coroutine on the next frame, so the
        /// buttons are rebuilt one frame after re-enabling.
        /// </summary>
        private System.Collections.IEnumerator InitializeCoroutine()
        {
            yield return 1;
            InitializeServerButtons();
        }

        private void OnEnable()
        {
            // Removing first keeps the handler from being subscribed twice.
            TibProxy.Instance.onLoginSuccessEvent -= TibProxy_onLoginSuccessEvent;
            TibProxy.Instance.onLoginSuccessEvent += TibProxy_onLoginSuccessEvent;;
            // The first OnEnable runs before Start, which does the initial setup and then sets
            // _isStarted.
            if (!_isStarted)
            {
                return;
            }

            StartCoroutine(InitializeCoroutine());

            rememberPasswordToggle.value = TibProxy.accountManager.systemSettings.RememberPassword;
        }

        private void OnDisable()
        {
            TibProxy.Instance.onLoginSuccessEvent -= TibProxy_onLoginSuccessEvent;
        }
    }
}
