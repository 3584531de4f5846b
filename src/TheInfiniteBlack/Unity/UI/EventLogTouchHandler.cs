/*
 * Raises the event log's parent panel to the front and changes its top anchor when it is pressed
 * or when dialogs open, then puts it back on release or dialog close. Pressing closes every dialog
 * and turns off sector map control events until release. Dialog events from DialogManager decide
 * whether the log is minimized; while it is, a press raises the depth but leaves the anchor alone.
 * Start reads the panel and its starting depth, which release, dialog close and OnDisable all
 * restore.
 */
using TheInfiniteBlack.Unity.Map;
using UnityEngine;

namespace TheInfiniteBlack.Unity.UI
{
    public class EventLogTouchHandler : MonoBehaviour
    {
        #region Public Variables
        /// <summary>
        /// the depth that the eventlog should jump to when it is pressed
        /// </summary>
        public int frontDepth;

        /// <summary>
        /// the anchor definition pressed state
        /// </summary>
        public AnchorDefinition pressedAnchorDef;

        /// <summary>
        /// the anchor definition normal state
        /// </summary>
        public AnchorDefinition normalAnchorDef;

        /// <summary>
        /// the anchor definition for when a modal dialog is active
        /// </summary>
        public AnchorDefinition minimizedAnchorDef;
        #endregion

        #region Private Variables
        UIPanel _panel;
        /// <summary>
        /// The definition applied last, compared by reference to tell whether the log is minimized.
        /// </summary>
        AnchorDefinition _currentTopAnchor;
        int _startDepth;
        #endregion

        public void OnPressDown()
        {
            OnPress(true);
        }

        public void OnPressRelease()
        {
            OnPress(false);
        }

        private void OnPress(bool isDown)
        {
            Debug.Log("EventLogTouchHandler.OnPress: " + isDown);
            if (isDown)
            {
                // close all dialogs
                DialogManager.CloseAllDialogs();

                // robustly disable map drag
                if (null != PreInstantiatedSingleton<SectorMap>.Instance)
                {
                    PreInstantiatedSingleton<SectorMap>.Instance.controller.mapControlEventsEnabled = false;
                }

                _panel.depth = frontDepth;
                // While minimized by a dialog, the press keeps that anchor and only raises the
                // depth.
                if (_currentTopAnchor == minimizedAnchorDef) { return; }
                pressedAnchorDef.SetVertical(_panel.topAnchor);
            }
            else
            {
                _panel.depth = _startDepth;
                // Release always applies the normal anchor, whatever anchor was in place before.
                normalAnchorDef.SetVertical(_panel.topAnchor);

                if (null != PreInstantiatedSingleton<SectorMap>.Instance)
                {
                    PreInstantiatedSingleton<SectorMap>.Instance.controller.mapControlEventsEnabled = true;
                }
            }
        }

        #region Event Handlers
        void DialogManager_onDialogEvent(object sender, DialogEventArgs e)
        {
            switch (e.type)
            {
                case DialogEventArgs.DialogEventType.Open:
                    // A dialog that does not cover the screen moves the log to the front in its
                    // minimized position. A full-screen dialog only resets the anchor and leaves
                    // the depth as it is.
                    if (!e.dialog.isFullScreen)
                    {
                        _panel.depth = frontDepth;
                        minimizedAnchorDef.SetVertical(_panel.topAnchor);
                        _currentTopAnchor = minimizedAnchorDef;
                    }
                    else
                    {
                        normalAnchorDef.SetVertical(_panel.topAnchor);
                        _currentTopAnchor = normalAnchorDef;
                    }
                    break;
                case DialogEventArgs.DialogEventType.Close:
                    _panel.depth = _startDepth;
                    normalAnchorDef.SetVertical(_panel.topAnchor);
                    _currentTopAnchor = normalAnchorDef;
                    break;
            }
        }
        #endregion

        #region Unity Event Handlers
        // Use this for initialization
        void Start()
        {
            // The depth comes from the nearest UIPanel up the hierarchy, so that panel must exist
            // when Start runs.
            _panel = NGUITools.FindInParents<UIPanel>(gameObject);
            _startDepth = _panel.depth;
            normalAnchorDef.SetVertical(_panel.topAnchor);
            _currentTopAnchor = normalAnchorDef;
        }

        void OnEnable()
        {
            // Removing then adding keeps a re-enable from subscribing twice.
            PreInstantiatedSingleton<DialogManager>.Instance.onDialogEvent -= DialogManager_onDialogEvent;
            PreInstantiatedSingleton<DialogManager>.Instance.onDialogEvent += DialogManager_onDialogEvent;
        }

        private void OnDisable()
        {
            // after scene change we no longer have the DialogManager
            if (PreInstantiatedSingleton<DialogManager>.Instance != null)
            {
                PreInstantiatedSingleton<DialogManager>.Instance.onDialogEvent -= DialogManager_onDialogEvent;
            }

            if (_panel)
            {
                // Leaves the panel at its starting depth if the component is disabled mid-press.
                _panel.depth = _startDepth;
            }
        }
        #endregion

        /// <summary>
        /// Serializable so each definition can be edited in the inspector.
        /// </summary>
        [System.Serializable]
        public class AnchorDefinition
        {
            public void SetVertical(UIRect.AnchorPoint to)
            {
                // Each offset can be scaled by the anchor target's vertical scale. For example,
                // relative 0.5 with a target localScale.y of 2 becomes 1.0; otherwise the stored
                // values pass through unchanged.
                float relative = relativeOffsetFromTarget ? anchor.relative * anchor.target.localScale.y : anchor.relative;
                float absolute = absoluteOffsetFromTarget ? anchor.absolute * anchor.target.localScale.y : anchor.absolute;

                // Only the given anchor point changes; every caller passes the panel's top anchor.
                to.Set(relative, absolute);
            }
            public bool relativeOffsetFromTarget;
            public bool absoluteOffsetFromTarget;

            public UIRect.AnchorPoint anchor;
        }
    }
}
