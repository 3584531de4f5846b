/*
 * Binds the system settings page. Toggles for combat flash, background, visuals, grid lines,
 * portraits and portrait screen mode, and sliders for UI sound, combat sound and music, write into
 * a SystemSettings. Three social switches, for reject trades, reject invites and the profanity
 * filter, write into a SocialSettings passed in alongside it. The two-argument Bind stores the
 * SocialSettings before binding, because BindData and the callbacks read _socialSettings. BindData
 * pushes the current values onto the controls, AddDelegates builds one callback per control that
 * copies its value back on change, and RemoveDelegates detaches them and clears the fields. Awake
 * hides the portrait screen mode switch.
 */
using UnityEngine;
using System.Collections.Generic;

using TheInfiniteBlack.Unity.UI;

using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class SystemSettingsViewModel : DataBindingBase<SystemSettings>
    {
        /// <summary>
        /// All switches write to SystemSettings, except rejectTrades, rejectInvites and
        /// filterProfanity, which write to SocialSettings.
        /// </summary>
        public UISwitchControl combatFlash;
        public UISwitchControl background;
        public UISwitchControl visuals;
        public UISwitchControl gridLines;
        public UISwitchControl rejectTrades;
        public UISwitchControl rejectInvites;
        public UISwitchControl filterProfanity;
        public UISwitchControl showPortraits;
        public UISwitchControl allowPortraitScreenMode;

        /// <summary>
        /// Slider values are copied into the settings unchanged. For example, a music slider at
        /// half-way stores 0.5 in mData.Music.
        /// </summary>
        public UISlider combatSound;
        public UISlider music;
        public UISlider uiSound;

        /// <summary>
        /// Each callback is stored so that RemoveDelegates can pass the same instance back to
        /// EventDelegate.Remove.
        /// </summary>
        private EventDelegate.Callback _combatFlashCallback;
        private EventDelegate.Callback _combatSoundCallback;
        private EventDelegate.Callback _backgroundCallback;
        private EventDelegate.Callback _musicCallback;
        private EventDelegate.Callback _uiSoundCallback;
        private EventDelegate.Callback _visualsCallback;
        private EventDelegate.Callback _gridLinesCallback;
        private EventDelegate.Callback _rejectTradesCallback;
        private EventDelegate.Callback _rejectInvitesCallback;
        private EventDelegate.Callback _filterProfanityCallback;
        private EventDelegate.Callback _showPortraitsCallback;
        private EventDelegate.Callback _allowPortraitScreenModeCallback;

        /// <summary>
        /// Set only by the two-argument Bind, and kept from its most recent call.
        /// </summary>
        private SocialSettings _socialSettings;

        /// <summary>
        /// Stores the social settings first, because the base Bind goes on to BindData, which reads
        /// _socialSettings.
        /// </summary>
        public void Bind(SystemSettings sysSettings, SocialSettings socSettings)
        {
            _socialSettings = socSettings;
            Bind(sysSettings);
        }

        protected override void BindData()
        {
            combatFlash.Set(mData.CombatFlash);
            background.Set(mData.Background);
            visuals.Set(mData.Visuals);
            gridLines.Set(mData.Gridlines);
            allowPortraitScreenMode.Set(mData.AllowPortraitScreenMode);
          
            uiSound.value = mData.UiSound;
            combatSound.value = mData.CombatSound;
            music.value = mData.Music;

            showPortraits.value = mData.ShowPortraits;

            // Magic!
            uiSound.ForceUpdate();
            music.ForceUpdate();
            combatSound.ForceUpdate();

            // The social switches are read from _socialSettings, so it must already be set when
            // BindData runs.
            rejectTrades.Set(_socialSettings.RejectTrades);
            rejectInvites.Set(_socialSettings.RejectInvites);
            filterProfanity.Set(_socialSettings.FilterProfanity);
        }

        /// <summary>
        /// Empty. Unlike SocialSettingsViewModel, this class does not call RemoveDelegates from
        /// here.
        /// </summary>
        protected override void UnBindData()
        {
        }

        protected override void AddDelegates()
        {
            // Each callback reads its control when it fires and writes to whichever settings
            // object is bound at that moment.
            _combatSoundCallback = () =>
            {
                mData.CombatSound = combatSound.value;
            };

            _musicCallback = () =>
            {
                mData.Music = music.value;
            };

            _uiSoundCallback = () =>
            {
                mData.UiSound = uiSound.value;
            };

            _combatFlashCallback = () =>
            {
                mData.CombatFlash = combatFlash.value;
            };

            _backgroundCallback = () =>
            {
                mData.Background = background.value;
            };

            _visualsCallback = () =>
            {
                mData.Visuals = visuals.value;
            };

            _gridLinesCallback = () =>
            {
                mData.Gridlines = gridLines.value;
            };

            _showPortraitsCallback = () =>
            {
                mData.ShowPortraits = showPortraits.value;
            };

            // These three write into _socialSettings, not mData.
            _rejectInvitesCallback = () =>
            {
                _socialSettings.RejectInvites = rejectInvites.value;
            };

            _rejectTradesCallback = () =>
            {
                _socialSettings.RejectTrades = rejectTrades.value;
            };

            _filterProfanityCallback = () =>
            {
                _socialSettings.FilterProfanity = filterProfanity.value;
            };

            // Besides storing the flag, it applies the value straight to
            // Screen.autorotateToPortrait, which Unity honours only while the screen orientation
            // is set to auto-rotation.
            _allowPortraitScreenModeCallback = () =>
            {
                mData.AllowPortraitScreenMode = allowPortraitScreenMode.value;
                Screen.autorotateToPortrait = allowPortraitScreenMode.value;
            };

            // Each of the twelve controls gets exactly one callback, matching the twelve fields
            // that RemoveDelegates detaches.
            EventDelegate.Add(combatFlash.onChange, _combatFlashCallback);
            EventDelegate.Add(background.onChange, _backgroundCallback);
            EventDelegate.Add(visuals.onChange, _visualsCallback);
            EventDelegate.Add(gridLines.onChange, _gridLinesCallback);

            EventDelegate.Add(rejectInvites.onChange, _rejectInvitesCallback);
            EventDelegate.Add(rejectTrades.onChange, _rejectTradesCallback);
            EventDelegate.Add(filterProfanity.onChange, _filterProfanityCallback);

            EventDelegate.Add(showPortraits.onChange, _showPortraitsCallback);

            EventDelegate.Add(music.onChange, _musicCallback);
            EventDelegate.Add(uiSound.onChange, _uiSoundCallback);
            EventDelegate.Add(combatSound.onChange, _combatSoundCallback);

            EventDelegate.Add(allowPortraitScreenMode.onChange, _allowPortraitScreenModeCallback);
        }

        protected override void RemoveDelegates()
        {
            // The null checks let this run before AddDelegates has assigned the callbacks.
            if (_combatFlashCallback != null)
            {
                EventDelegate.Remove(combatFlash.onChange, _combatFlashCallback);
            }

            if (_combatSoundCallback != null)
            {
                EventDelegate.Remove(combatSound.onChange, _combatSoundCallback);
            }

            if (_backgroundCallback != null)
            {
                EventDelegate.Remove(background.onChange, _backgroundCallback);
            }

            if (_musicCallback != null)
            {
                EventDelegate.Remove(music.onChange, _musicCallback);
            }

            if (_uiSoundCallback != null)
            {
                EventDelegate.Remove(uiSound.onChange, _uiSoundCallback);
            }

            if (_visualsCallback != null)
            {
                EventDelegate.Remove(visuals.onChange, _visualsCallback);
            }

            if (_gridLinesCallback != null)
            {
                EventDelegate.Remove(gridLines.onChange, _gridLinesCallback);
            }

            if (_showPortraitsCallback != null)
            {
                EventDelegate.Remove(showPortraits.onChange, _showPortraitsCallback);
            }

            if (_rejectInvitesCallback != null)
            {
                EventDelegate.Remove(rejectInvites.onChange, _rejectInvitesCallback);
            }

            if (_rejectTradesCallback != null)
            {
                EventDelegate.Remove(rejectTrades.onChange, _rejectTradesCallback);
            }

            if (_filterProfanityCallback != null)
            {
                EventDelegate.Remove(filterProfanity.onChange, _filterProfanityCallback);
            }

            if (_allowPortraitScreenModeCallback != null)
            {
                EventDelegate.Remove(allowPortraitScreenMode.onChange, _allowPortraitScreenModeCallback);
            }

            // Clearing every field after removal means a second call removes nothing.
            _combatFlashCallback = null;
            _combatSoundCallback = null;
            _backgroundCallback = null;
            _musicCallback = null;
            _uiSoundCallback = null;
            _visualsCallback = null;
            _gridLinesCallback = null;
            _showPortraitsCallback = null;
            _rejectInvitesCallback = null;
            _rejectTradesCallback = null;
            _filterProfanityCallback = null;
            _allowPortraitScreenModeCallback = null;
        }

        /// <summary>
        /// Only the control's GameObject is deactivated. Its value is still set in BindData and its
        /// callback is still added in AddDelegates.
        /// </summary>
        void Awake()
        {
            // Temp work around to hide the portrait mode button
            allowPortraitScreenMode.gameObject.SetActive(false);
        }
    }
}
