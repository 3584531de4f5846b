/*
 * Base component for objects whose scale the player can tune through the shared screen-scale
 * dialog. Each enabled instance with a non-empty alias is registered in a static table. OpenScaler
 * looks a scaler up by alias, loads the dialog with its title, range and current value, subscribes
 * the scaler to the dialog's change and close events, and shows the dialog. Slider changes then
 * flow into UpdateScale, and closing the dialog unsubscribes the scaler and calls OnDialogClose.
 * Initialization applies initialValue once and is retried from Update every frame until it
 * completes.
 */
using System.Collections.Generic;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public abstract class AdjustableScale : MonoBehaviour 
    {
        public string dialogTitle;
        public string alias;

        /// <summary>
        /// Holds enabled scalers by alias; aliases must be unique among enabled instances because
        /// OnEnable uses Dictionary.Add, which throws on a duplicate key.
        /// </summary>
        private static readonly Dictionary<string, AdjustableScale> _list = new Dictionary<string, AdjustableScale>();
        
        public abstract float initialValue { get;  }
        public float min;
        public float max;

        public Vector3 defaultScale = Vector3.one;
        public bool useMultiplierInverse = false;

        protected bool mIsInitialized;
        private Transform _trans;

        public static AdjustableScale GetScaler(string scalerAlias)
        {
            return _list.ContainsKey(scalerAlias) ? _list[scalerAlias] : null;
        }

        public static void OpenScaler(string scalerAlias)
        {
            if(!_list.ContainsKey(scalerAlias))
            {
                return;
            }

            var dialog = DialogManager.GetDialog<UIScreenScaleControl>();
            if( dialog == null)
            {
                return;
            }

            var scaler = _list[scalerAlias];

            // Removing before adding keeps one subscription per scaler when the dialog is opened
            // again for the same alias.
            dialog.onScaleChangedEvent -= scaler.UIScreenScaleControl_onScaleChangedEvent;
            dialog.onScaleChangedEvent += scaler.UIScreenScaleControl_onScaleChangedEvent;

            dialog.onDialogCloseEvent -= scaler.UIScreenScaleControl_onDialogCloseEvent;
            dialog.onDialogCloseEvent += scaler.UIScreenScaleControl_onDialogCloseEvent;
            
            dialog.dialogTitle = _list[scalerAlias].dialogTitle;
            dialog.useMultiplierInverse = _list[scalerAlias].useMultiplierInverse;
            dialog.minMultiplier = _list[scalerAlias].min;
            dialog.maxMultiplier = _list[scalerAlias].max;
            dialog.currentMultiplier = _list[scalerAlias].initialValue;
            
            DialogManager.ShowDialog<UIScreenScaleControl>(false);
        }

        private void UIScreenScaleControl_onDialogCloseEvent(object sender, System.EventArgs e)
        {
            var dialog = sender as UIScreenScaleControl;
            if(dialog == null )
            {
                return;
            }

            dialog.onScaleChangedEvent -= UIScreenScaleControl_onScaleChangedEvent;
            dialog.onDialogCloseEvent -= UIScreenScaleControl_onDialogCloseEvent;

            OnDialogClose();
        }

        private void UIScreenScaleControl_onScaleChangedEvent(object sender, ScaleChangedEventArgs e)
        {
            UpdateScale(e.scaleMultiplier);
        }

        public virtual void UpdateScale( float scaleMultiplier )
        {
            // Example: a multiplier of 2 with useMultiplierInverse gives 0.5, so a defaultScale of
            // (1,1,1) becomes (0.5,0.5,0.5); without the inverse it becomes (2,2,2). A multiplier
            // of 0 with the inverse yields an infinite factor.
            var s = useMultiplierInverse ? 1.0f / scaleMultiplier : scaleMultiplier;
            var newScale = s * defaultScale;
            _trans.localScale = newScale;
        }

        protected virtual void OnDialogClose() { }
        

        protected void Initialize()
        {
            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
            UpdateScale(initialValue);
            // Set only after the scale is applied; an override that returns before calling this
            // leaves the flag false, so Update calls Initialize again on the next frame.
            mIsInitialized = true;
        }


        private void Start()
        {
            // Without an account manager, initialization waits for Update to retry it.
            if (TibProxy.accountManager == null)
            {
                Debug.Log(string.Format("AdjustableScale.Start(): TibProxy.accountManager is null"));
                return;
            }

            Initialize();
        }

        void OnEnable()
        {
            // The transform is cached first, so a scaler with an empty alias (never registered)
            // still scales.
            _trans = transform;
            if (string.IsNullOrEmpty(alias))
            {
                return;
            }

            _list.Add(alias, this);
        }

        void OnDisable()
        {
            if( !string.IsNullOrEmpty(alias) && _list.ContainsKey(alias ))
            {
                _list.Remove(alias);
            }
        }

        void Update()
        {
            if (!mIsInitialized)
            {
                Initialize();
            }
        }
    }
}
