/*
 * Settings dialog. It reads account settings from TibProxy.mySettings and system settings from the
 * account manager, and it saves everything through accountManager.SaveAll when hidden. Its actions
 * reset all settings, move to the dev server or open the scale dialog; the first two ask for
 * confirmation in an accept/decline dialog. debugMode, which the inspector DoShow button sets,
 * suppresses saving.
 */
using System;
using AdvancedInspector;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    [AdvancedInspector]
    public class SettingsWindow : DialogBase
    {
        [Inspect(0)]
        public bool debugMode;

        [Inspect(1)]
        public string entityListScalerAlias;
        [Inspect(2)]
        public string uiScalerAlias;

        [Inspect(3)]
        public UIToggle defaultTab;

        public AccountSettings accountSettings
        {
            get
            {
                if (TibProxy.mySettings == null)
                    throw new NullReferenceException("Trying to show SettingsDialog when TibProxy.accountManager is null.");
                return TibProxy.mySettings;
            }
        }

        public SystemSettings systemSettings { get { return TibProxy.accountManager.systemSettings; } }

        protected override void OnRegisterEventHandlers()
        {
        }

        protected override void OnUnRegisterEventHandlers()
        {
        }

        protected override void OnHide()
        {
            // Switches back to the default tab, so the next show opens on it.
            defaultTab.value = true;

            if (debugMode)
                return;

            SaveSettings();
        }

        protected override void OnShow()
        {
            // Requires a UIToggle on this same GameObject; turning it on marks the window's own
            // toggle as active.
            var tog = gameObject.GetComponent<UIToggle>();
            tog.value = true;
        }

        public void SaveSettings()
        {
            if (debugMode)
                return;

            if (TibProxy.accountManager != null)
            {
                TibProxy.accountManager.SaveAll();
            }
        }

        public void ResetAllSettings()
        {
            // Default is only handed over as the accept callback, so nothing is reset until the
            // user accepts.
            EventDelegate.Callback callback = TibProxy.mySettings.Default;

            DialogManager.ShowDialog<AcceptDeclineDialog>("Reset ALL settings back to default values?",
                callback, null);
        }

        public void LogIntoDevServer()
        {
            // Runs only on accept. It selects the dev server before disconnecting, in line with
            // the prompt that the next login joins the test server.
            EventDelegate.Callback callback = delegate
                {
                    TibProxy.Instance.SetUseDevServer(true);
                    TibProxy.Instance.Disconnect("DevServer Login", true);
                };

            DialogManager.ShowDialog<AcceptDeclineDialog>("You will be logged out!\nYour next login will join the test server.\nTest accounts are not synced with the live server.",
            callback, null);
        }

        public void ShowUiScaleDialog()
        {
            // Saves before hiding. OnHide saves again when debugMode is off.
            SaveSettings();
            Hide();
            DialogManager.ShowDialog<UnifiedScaleDialog>(false);
        }

        /// <summary>
        /// Does exactly what ShowUiScaleDialog does.
        /// </summary>
        public void OpenScreenSizeDialog()
        {
            SaveSettings();
            Hide();
            DialogManager.ShowDialog<UnifiedScaleDialog>(false);
        }

        [Inspect(100)]
        void DoShow()
        {
            // debugMode stays on after this; DoHide does not clear it, so later hides of this
            // instance skip saving.
            debugMode = true;
            defaultTab.value = true;
            DialogManager.ShowingDialog(this, true);
        }

        [Inspect(101)]
        void DoHide()
        {
            defaultTab.value = true;
            DialogManager.ClosingDialog(this);
        }
    }
}
