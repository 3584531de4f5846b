/*
 * Keeps a static registry of dialogs keyed by type name and tracks the active dialog and the one
 * active before it. Dialogs report through ShowingDialog and ClosingDialog, which raise
 * onDialogEvent, update that pair and an open count, and turn keyboard and sector map input off
 * while dialogs are open. Map input comes back on when the count reaches zero. On start, and after
 * a disconnect event whose state is logged in, a coroutine destroys the registered dialogs,
 * creates the prefabs as inactive children and initializes what is registered. Popup window events
 * from TibProxy are shown in the registered PopupMessageDialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity.UI;
using AdvancedInspector;
using UnityEngine;

namespace TheInfiniteBlack.Unity.UI
{
    [AdvancedInspector]
    public class DialogManager : PreInstantiatedSingleton<DialogManager>
    {
        public event EventHandler<DialogEventArgs> onDialogEvent;

        /// <summary>
        /// The key is the simple type name, so two dialog classes with the same name in different
        /// namespaces share one entry, and RegisterDialog keeps the first.
        /// </summary>
        private static readonly Dictionary<string, DialogBase> _dialogs = new Dictionary<string, DialogBase>();
        
        [Inspect(0)]
        public int openDlgCount = 0;
        [Inspect(1)]
        private PopupMessageDialog _popupDialog;

        [Inspect(10)]
        public GameObject[] dialogPrefabs;

        protected static DialogBase activeDialog
        {
            get { return _activeDialog; }
            set
            {
                _activeDialog = value;
                // Every assignment also copies the value into the instance field ad, so Instance
                // must exist whenever the active dialog changes.
                Instance.ad = _activeDialog;
            }
        }

        public DialogBase ad;

        protected static DialogBase previousDialog
        {
            get { return _previousDialog; }
            set
            {
                _previousDialog = value;
                Instance.pd = _previousDialog;
            }
        }

        public DialogBase pd;

        private static DialogBase _activeDialog;
        private static DialogBase _previousDialog;

        /// <summary>
        /// True while InitializeDialogs runs; it blocks a second rebuild and makes CloseAllDialogs
        /// do nothing.
        /// </summary>
        private bool _initializingDialogs;


        /// <summary>
        /// Unlike the bool overload, this one throws ArgumentException for an unregistered type; a
        /// call such as ShowDialog&lt;T&gt;(false) binds to the bool overload rather than to this
        /// params one.
        /// </summary>
        public static void ShowDialog<T>(params object[] arguments)
        {
            var dialogName = typeof(T).Name;
            if (!_dialogs.ContainsKey(dialogName))
                throw new ArgumentException(string.Format("Dialog of type: {0} has not been registered.", dialogName));
            
            _dialogs[dialogName].Show(arguments);
        }
        
        public static void RegisterDialog<T>(T dialog) where T : DialogBase
        {
            // Uses the runtime type, so a dialog passed as a DialogBase is still keyed by its
            // concrete class and found by GetDialog of that class.
            var dialogName = (dialog.GetType()).Name;
            if (_dialogs.ContainsKey(dialogName))
            {
                return;
            }

            _dialogs.Add(dialogName, dialog);
        }

        public static T GetDialog<T>() where T : DialogBase
        {
            T dialog = null;
            var dialogName = typeof(T).Name;
            if (!_dialogs.ContainsKey(dialogName))
            {
                return dialog;
            }

            dialog = _dialogs[dialogName] as T;

            return dialog;
        }

        public static T ShowDialogAsPopup<T>() where T : DialogBase
        {
            // Records the current dialog as previous before T is shown on top.
            previousDialog = activeDialog;

            var d = GetDialog<T>();
            
            d.ShowOnTop();

            return d;
        }

        public static void ShowDialog<T>(bool keepHistory) where T : DialogBase
        {
            var dialogName = typeof(T).Name;
            if (!_dialogs.ContainsKey(dialogName))
            {
                return;
            }

            _dialogs[dialogName].Show();
        }

        public static void CloseDialog<T>() where T : DialogBase
        {
            // Does nothing while no dialog is tracked as active, even if T itself is visible.
            if(PreInstantiatedSingleton<DialogManager>.Instance == null || activeDialog == null)
            {
                return;
            }

            var dialogName = typeof(T).Name;
            if (!_dialogs.ContainsKey(dialogName))
            {
                return;
            }

            _dialogs[dialogName].Hide();
        }

        public static void ShowingDialog(DialogBase dialog, bool closeExisting)
        {
            if (Instance == null)
            {
                Debug.Log(string.Format("DialogManager.ShowingDialog - Instance is null"));
                return;
            }
            Instance.OnShowingDialog(dialog, closeExisting);
        }

        public static void ClosingDialog(DialogBase dialog)
        {
            if (Instance == null)
            {
                Debug.Log(string.Format("DialogManager.ClosingDialog - Instance is null"));
                return;
            }
            Instance.OnClosingDialog(dialog);
        }

        public static void CloseAllDialogs()
        {
            if (Instance == null)
            {
                Debug.Log(string.Format("DialogManager.CloseAllDialogs - Instance is null"));
                return;
            }
            Instance.DoCloseAllDialogs();
        }

        private void DoCloseAllDialogs()
        {
            // Skipped during a rebuild, while the dialogs are being destroyed and recreated.
            if(_initializingDialogs)
            {
                return;
            }
            
            foreach (var dialog in _dialogs.Values)
            {
                if (dialog.isVisible)
                {
                    dialog.Hide();
                }
            }

            activeDialog = null;
            previousDialog = null;

            if (null != KeyboardMapController.Instance)
            {
                KeyboardMapController.Instance.isEnabled = true;
            }

            if(null != SectorMap.Instance )
            {
                SectorMap.Instance.controller.mapControlEventsEnabled = true;
            }

            // The count is forced to 0 whatever the hides above did to it.
            openDlgCount = 0;
        }

        private void OnShowingDialog(DialogBase d, bool close)
        {
            // Closing first clears the history and the count, so the dialog being shown becomes
            // the only tracked one, with no previous.
            if (close)
            {
                CloseAllDialogs();
            }

            var args = new DialogEventArgs(d, DialogEventArgs.DialogEventType.Open);

            if (onDialogEvent != null)
            {
                onDialogEvent(this, args);
            }

            // Showing the already active dialog again keeps the previous one rather than pointing
            // previous at itself.
            if (activeDialog != d)
            {
                previousDialog = activeDialog;
            }
            activeDialog = d;

            // Counted only if the object was inactive, so showing a visible dialog again does not
            // count it twice.
            if (!d.gameObject.activeSelf)
            {
                openDlgCount++;
            }

            NGUITools.SetActiveSelf(d.gameObject, true);

            if (null != KeyboardMapController.Instance)
            {
                KeyboardMapController.Instance.isEnabled = false;
            }
            if (null != SectorMap.Instance)
            {
                SectorMap.Instance.controller.mapControlEventsEnabled = false;
            }
        }

        private void OnClosingDialog(DialogBase d)
        {
            NGUITools.SetActiveSelf(d.gameObject, false);

            var args = new DialogEventArgs(d, DialogEventArgs.DialogEventType.Close);

            if (onDialogEvent != null)
            {
                onDialogEvent(this, args);
            }

            // History is updated only while logged in; otherwise active and previous stay as they
            // were and only the count changes.
            if (TibProxy.Instance != null && TibProxy.gameState != null && TibProxy.gameState.IsLoggedIn)
            {
                // Example: showing A then B gives active B, previous A and count 2; closing B
                // makes A active with no previous and count 1, so map input stays off; closing A
                // leaves no active dialog and count 0, and map input is enabled.
                if (activeDialog == d)
                {
                    activeDialog = previousDialog;
                    previousDialog = null;
                }
                else if (d == previousDialog)
                {
                    previousDialog = null;
                }

                if (activeDialog == null && KeyboardMapController.Instance != null)
                {
                    KeyboardMapController.Instance.isEnabled = true;
                }
            }

            openDlgCount--;

            // The count can drop below zero if a dialog closes more often than it was counted; any
            // value at or below zero still re-enables map input.
            if (openDlgCount <= 0)
            {
                if (null != SectorMap.Instance)
                {
                    SectorMap.Instance.controller.mapControlEventsEnabled = true;
                }
                if (null != KeyboardMapController.Instance)
                {
                    KeyboardMapController.Instance.isEnabled = true;
                }
            }
        }

        void Start()
        {
            StartCoroutine(InitializeDialogs());
        }

        private void OnEnable()
        {
            this.LogI(">>>>>>>><b>DialogManager.OnEnable</b><<<<<<<<");

            // Removing each handler before adding it keeps a single subscription across repeated
            // enables; TibProxy.Instance must exist here.
            TibProxy.Instance.onDisconnectEvent -= Instance_onDisconnectEvent;
            TibProxy.Instance.onDisconnectEvent += Instance_onDisconnectEvent;

            TibProxy.Instance.onPopupWindowEvent -= TibProxy_onPopupWindowEvent;
            TibProxy.Instance.onPopupWindowEvent += TibProxy_onPopupWindowEvent;
        }

        private IEnumerator InitializeDialogs()
        {
            if (_initializingDialogs)
            {
                yield break;
            }

            this.LogI(">>>>>>>><b>DialogManager.InitializeDialogs()</b><<<<<<<<");

            _initializingDialogs = true;

            activeDialog = null;
            previousDialog = null;



            // Keys are copied first so entries can be nulled while looping; each dialog is cleaned
            // up and its object destroyed before the table is emptied.
            List<string> dialogNames = _dialogs.Keys.ToList();
            for (int i = 0; i < dialogNames.Count; i++)
            {
                var d = _dialogs[dialogNames[i]];
                _dialogs[dialogNames[i]].Cleanup();
                _dialogs[dialogNames[i]] = null;
                Destroy(d.gameObject);
            }
            _dialogs.Clear();

            // Unity destroys objects at the end of the frame, so waiting one frame lets the old
            // dialogs go before the new ones are created.
            yield return null;

            foreach( var prefab in this.dialogPrefabs)
            {
                // Each prefab becomes an inactive child named after its DialogBase type, the same
                // name used as the registry key.
                GameObject dialogObject = NGUITools.AddChild(gameObject, prefab);

                var dialog = dialogObject.GetComponent<DialogBase>();
                dialogObject.name = (dialog).GetType().Name;
                NGUITools.SetActive(dialogObject, false);
            }
            
            // Initializes every dialog in the registry at this point, which means those registered
            // since it was cleared.
            foreach (var d in _dialogs.Values)
            {
                this.LogD(string.Format("Initializing Dialog: {0}",d.GetType().Name));
                d.Initialize();
            }

            yield return null;

            // setup the popup message dialog
            _popupDialog = GetDialog<PopupMessageDialog>();
            // Without a registered PopupMessageDialog, popup events are ignored until a later
            // rebuild finds one.
            if (null == _popupDialog)
            {
                this.LogD("PopupMessageDialog was not registered");
            }

            // Cleared only at the end, so CloseAllDialogs and a second rebuild stay blocked for
            // the whole two-frame run.
            _initializingDialogs = false;
        }

        void Instance_onDisconnectEvent(object sender, DisconnectEventArgs e)
        {
            // Rebuilds only when the event's state reports the player as logged in; a null state
            // is ignored.
            if (e.State != null && e.State.IsLoggedIn)
            {
                StartCoroutine(InitializeDialogs());
            }
        }

        private void TibProxy_onPopupWindowEvent(object sender, PopupWindowEventArgs e)
        {
            if (null == _popupDialog)
            {
                return;
            }

            _popupDialog.messageText.text = e.Text;
            _popupDialog.Show(e);
        }

        /// <summary>
        /// The popup and disconnect handlers are removed; OnEnable adds the disconnect one again.
        /// </summary>
        void OnDisable()
        {
            TibProxy.Instance.onPopupWindowEvent -= TibProxy_onPopupWindowEvent;
            TibProxy.Instance.onDisconnectEvent -= Instance_onDisconnectEvent;

            // Cleanup dialogs
            foreach (var dialog in _dialogs.Values)
            {
                // Each registered dialog is cleaned up but stays registered and is not destroyed.
                dialog.Cleanup();
            }
        }
    }
}
