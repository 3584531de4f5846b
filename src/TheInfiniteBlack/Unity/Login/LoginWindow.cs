/*
 * Gathers a server choice and account credentials, then starts login through TibProxy. Each enable
 * subscribes to login success, which jumps to the main game scene. It also clears the character
 * list and starts a coroutine that waits for ServerInfo to load before wiring the five server
 * toggles and selecting the last-used server. Choosing a server shows that server's known
 * characters, and choosing a character fills the name, password and remember-password controls.
 * Disabling unsubscribes, clears the list and empties the inputs, while the remember-password
 * toggle is wired once in Awake to the saved settings.
 */
using System.Collections;
using System.Linq;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.Login
{
    public class LoginWindow : MonoBehaviour

    {
        /// <summary>
        /// List of characters known for the selected server; it is rebuilt on each server selection
        /// and emptied on enable and disable.
        /// </summary>
        public KnownServerCharacters knownCharacters;
        /// <summary>
        /// The five fixed buttons map to server ids 0 to 4 from the loaded list, so a server whose
        /// id falls outside that range gets no button.
        /// </summary>
        public ServerSelectButton server0;
        public ServerSelectButton server1;
        public ServerSelectButton server2;
        public ServerSelectButton server3;
        public ServerSelectButton server4;
        public UIInput accountNameInput;
        public UIInput accountPasswordInput;
        public UIToggle rememberPasswordSwitch;
        public string eulaUrl;

        /// <summary>
        /// Set only by OnServerSelectionChanged; while it is null, the login button shows a popup
        /// instead of logging in.
        /// </summary>
        private ServerStatusInfo _selectedServerInfo;
        /// <summary>
        /// Cell whose credentials were last copied into the inputs, or null after
        /// SetInputValues(null); it is only read for logging.
        /// </summary>
        private CharacterCell _selectedCell;

        /// <summary>
        /// Stays false until the first InitializeServerButtons run finishes setup; it is never
        /// reset, so later runs refresh the character list instead of reselecting the saved server.
        /// </summary>
        private bool _isInitialized;

        public void OnLoginButtonClicked()
        {
            if (_selectedServerInfo == null)
            {
                string msg = "Must select a server!";
                PopupWindowEventArgs args = new PopupWindowEventArgs(null, msg, true);

                TibProxy.Instance.Show(args);
                return;
            }

            // Sends the selected server id with whatever text the inputs hold; success arrives
            // through onLoginSuccessEvent, subscribed in OnEnable.
            TibProxy.Instance.Login(_selectedServerInfo.id, accountNameInput.value, accountPasswordInput.value);
        }

        public void OpenEula()
        {
            Application.OpenURL(eulaUrl);
        }

        public void OnServerSelectionChanged()
        {
            // Logging comes before the guards, so ignored events are logged too.
            if (UIToggle.current != null) this.LogI("OnServerSelectionChanged() - Processing: " + UIToggle.current.name);
            else this.LogI("OnServerSelectionChanged() - UIToggle.current is null");
            // Events raised before setup finishes, and toggles turning off, are dropped, so only
            // the toggle being switched on changes the selection.
            if (!_isInitialized) return;
            if (UIToggle.current == null) return;
            if (UIToggle.current.value == false) return;

            UIToggle toggle = UIToggle.current;
            // ServerSelectButton requires a UIToggle on the same object, so the toggle that raised
            // the event leads back to its button.
            ServerSelectButton button = toggle.GetComponent<ServerSelectButton>();
            _selectedServerInfo = button.serverInfo;

            this.LogI(string.Format("selected server ID: {0}", button.serverId));

            // Rebuilds the character list for this server with each cell wired to
            // OnCharacterSelectionChanged, then saves the id so the next enable reselects it.
            knownCharacters.ShowServerAccounts(button.serverId, OnCharacterSelectionChanged);
            TibProxy.accountManager.systemSettings.LastServerID = button.serverId;
        }

        public void OnCharacterSelectionChanged()
        {
            // Don't process unselects
            if (UIToggle.current.value == false) return;

            UIToggle toggle = UIToggle.current;
            // If the toggle has no CharacterCell, this is null and SetInputValues clears the
            // inputs.
            CharacterCell cell = toggle.GetComponent<CharacterCell>();

            SetInputValues(cell);
        }

        /// <summary>
        /// With a cell, copies its saved name, password and remember flag. With null, empties both
        /// inputs and restores the switch from settings, skipping that when there is no account
        /// manager. Either way the cell is recorded.
        /// </summary>
        void SetInputValues(CharacterCell selectedCell)
        {
            if (selectedCell != null)
            {
                accountNameInput.value = selectedCell.accountName;
                accountPasswordInput.value = selectedCell.accountPassword;
                // If setting this raises the onChange handler added in Awake, the cell's flag is
                // also written to the RememberPassword setting.
                rememberPasswordSwitch.value = selectedCell.isPasswordSaved;
                Log.D(this, "SetInputValues", string.Format("isPasswordSaved: {0}",selectedCell.isPasswordSaved));
            }
            else
            {
                accountNameInput.value = string.Empty;
                accountPasswordInput.value = string.Empty;

                if (TibProxy.accountManager != null)
                    rememberPasswordSwitch.value = TibProxy.accountManager.systemSettings.RememberPassword;
            }

            _selectedCell = selectedCell;
        }

        protected void InitializeServerButtons()
        {
            Log.D(this, "InitializeServerButtons", string.Format("LastServerId: {0}", TibProxy.accountManager.systemSettings.LastServerID));

            // Servers are keyed by id, and ServerInfo assigns each id from its line index, so ids
            // are distinct for files under 128 lines.
            var dict = ServerInfo.Instance.serverStatus.ToDictionary(k => (int)k.id, v => v);

            // Each branch wires a button only if that id exists. For example, if the file's second
            // line was malformed, key 1 is missing and server1 is left without info or handler.
            if (dict.ContainsKey(0))
            {
                EventDelegate.Add(server0.onToggleChanged, OnServerSelectionChanged);
                server0.Initialize(dict[0]);

                // On later runs the list was cleared in OnEnable, so it is refilled here for the
                // button that is still selected.
                if(_isInitialized && server0.isSelected)
                    knownCharacters.ShowServerAccounts(server0.serverId, OnCharacterSelectionChanged);
            }
            if (dict.ContainsKey(1))
            {
                EventDelegate.Add(server1.onToggleChanged, OnServerSelectionChanged);
                server1.Initialize(dict[1]);
                if (_isInitialized && server1.isSelected)
                    knownCharacters.ShowServerAccounts(server1.serverId, OnCharacterSelectionChanged);
            }
            if (dict.ContainsKey(2))
            {
                EventDelegate.Add(server2.onToggleChanged, OnServerSelectionChanged);
                server2.Initialize(dict[2]);
                if (_isInitialized && server2.isSelected)
                    knownCharacters.ShowServerAccounts(server2.serverId, OnCharacterSelectionChanged);
            }
            if (dict.ContainsKey(3))
            {
                EventDelegate.Add(server3.onToggleChanged, OnServerSelectionChanged);
                server3.Initialize(dict[3]);
                if (_isInitialized && server3.isSelected)
                    knownCharacters.ShowServerAccounts(server3.serverId, OnCharacterSelectionChanged);
            }
            if (dict.ContainsKey(4))
            {
                EventDelegate.Add(server4.onToggleChanged, OnServerSelectionChanged);
                server4.Initialize(dict[4]);
                if (_isInitialized && server4.isSelected)
                    knownCharacters.ShowServerAccounts(server4.serverId, OnCharacterSelectionChanged);
            }

            // Later runs stop here so the saved server is not reselected over the current choice.
            if (_isInitialized) return;

            // Set before the toggles below change, so a selection event raised by that change
            // passes the guard in OnServerSelectionChanged.
            _isInitialized = true;


            // Turns on the button whose id equals LastServerID; a saved id outside 0 to 4 selects
            // none.
            if (TibProxy.accountManager.systemSettings.LastServerID == 0)
                server0.isSelected = true;
            if (TibProxy.accountManager.systemSettings.LastServerID == 1)
                server1.isSelected = true;
            if (TibProxy.accountManager.systemSettings.LastServerID == 2)
                server2.isSelected = true;
            if (TibProxy.accountManager.systemSettings.LastServerID == 3)
                server3.isSelected = true;
            if (TibProxy.accountManager.systemSettings.LastServerID == 4)
                server4.isSelected = true;
        }

        /// <summary>
        /// Checks once per frame until ServerInfo reports loaded; if loading never completes, the
        /// buttons are never set up.
        /// </summary>
        IEnumerator InitializeCoroutine()
        {
            while (!ServerInfo.Instance.isLoaded)
            {
                yield return 1;
            }

            InitializeServerButtons();
        }

        void OnRememberPasswordToggleChanged()
        {
            // Only the settings write matters; the remaining lines just log the state.
            if (TibProxy.accountManager != null)
                TibProxy.accountManager.systemSettings.RememberPassword = rememberPasswordSwitch.value;

            if(null == _selectedCell)
            {
                Debug.Log("OnRememberPasswordToggleChanged - selected cell is null");
            }
            else {
                Debug.Log("OnRememberPasswordToggleChanged - selectedCell: " + _selectedCell.accountName);
            }
            
            Debug.Log("OnRememberPasswordToggleChanged - current value: " + rememberPasswordSwitch.value);
        }

        void OnEnable()
        {
            // add event handler to TibProxy.Instance for login success, desired to seamlessly proceed to main game scene
            TibProxy.Instance.onLoginSuccessEvent -= TibProxy_onLoginSuccessEvent;
            // Removing before adding keeps a single subscription even if OnEnable runs again
            // without OnDisable.
            TibProxy.Instance.onLoginSuccessEvent += TibProxy_onLoginSuccessEvent;

            // Stale characters are cleared here and shown again only after the init coroutine
            // repopulates the list.
            knownCharacters.ClearList();

            StartCoroutine(InitializeCoroutine());
            rememberPasswordSwitch.value = TibProxy.accountManager.systemSettings.RememberPassword;
        }

        void Awake()
        {
            // Added in Awake so the handler is registered once rather than on every enable.
            EventDelegate.Add(rememberPasswordSwitch.onChange, OnRememberPasswordToggleChanged);
        }

        void OnDisable()
        {
            // remove event handler
            TibProxy.Instance.onLoginSuccessEvent -= TibProxy_onLoginSuccessEvent;

            knownCharacters.ClearList();
            // Clears the credentials and selected cell so they are not left in place when the
            // window is shown again.
            SetInputValues(null);
        }

        void TibProxy_onLoginSuccessEvent(object sender, LoginSuccessEventArgs e)
        {
            PreInstantiatedSingleton<SceneManager>.Instance.GotoMainGameScene();
        }
    }
}
