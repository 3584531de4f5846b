/*
 * A dialog with a slider that picks a UI scale multiplier. Slider positions from 0 to 1 map
 * linearly onto multipliers from 1 to 1 + (max - min). The thumb label shows either the multiplier
 * or its inverse, and each slider change raises onScaleChangedEvent. Showing the dialog moves the
 * slider to currentMultiplier. Hiding it raises onDialogCloseEvent, drops all subscribers and puts
 * the slider back to zero.
 */
using UnityEngine;
using System;

using TheInfiniteBlack.Unity.UI;

using TheInfiniteBlack.Unity;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    /// <summary>
    /// Carries the multiplier computed in OnSliderChange, not the raw slider position.
    /// </summary>
    public class ScaleChangedEventArgs : EventArgs
    {
        public ScaleChangedEventArgs(float multiplier)
        {
            scaleMultiplier = multiplier;
        }

        public float scaleMultiplier { get; private set; }
    }

    public class UIScreenScaleControl : DialogBase
    {
        public event EventHandler<ScaleChangedEventArgs> onScaleChangedEvent;
        public event EventHandler onDialogCloseEvent;

        public UISlider uiMultiplierSlider;
        public UILabel uiMultiplierSliderThumbLabel;
        public UILabel dialogTitleLabel;

        public float minMultiplier;
        public float maxMultiplier;
        public float currentMultiplier;

        public bool useMultiplierInverse;

        public string dialogTitle
        {
            set { dialogTitleLabel.text = value; }
        }

        /// <summary>
        /// The raw slider position from 0 to 1, not the multiplier.
        /// </summary>
        public float value
        {
            get
            {
                return uiMultiplierSlider.value;
            }
        }

        public void OnSliderChange()
        {
            // NGUI sets UIProgressBar.current only while it is dispatching a slider's change
            // callbacks, so a call made outside that does nothing.
            if (UIProgressBar.current != null)
            {
                // The mapping starts at 1, not at minMultiplier. With min 0.5, max 2 and the
                // slider at 0.5, the result is 1 + 1.5 * 0.5 = 1.75.
                currentMultiplier = 1f + (  (maxMultiplier - minMultiplier) * UIProgressBar.current.value );
                // With useMultiplierInverse set, a multiplier of 2 shows as 0.50x. The n2 format
                // rounds to two decimals.
                uiMultiplierSliderThumbLabel.text = string.Format("{0:n2}x", useMultiplierInverse ? 1/currentMultiplier : currentMultiplier);
                OnOnScaleChanged(new ScaleChangedEventArgs(currentMultiplier));
            }
        }

        public void ResetToDefault()
        {
            uiMultiplierSlider.value = 0f;
        }

        protected override void OnShow()
        {
            // The inverse of the mapping in OnSliderChange. With min 0.5 and max 2, a
            // currentMultiplier of 1.75 gives 0.75 / 1.5 = 0.5.
            uiMultiplierSlider.value = (currentMultiplier - 1) / (maxMultiplier - minMultiplier);
            uiMultiplierSlider.ForceUpdate();
        }

        protected override void OnHide()
        {
            OnDialogClose();
            dialogTitleLabel.text = string.Empty;
        }

        protected override void OnRegisterEventHandlers()
        {
        }

        protected override void OnUnRegisterEventHandlers()
        {
        }

        protected virtual void OnOnScaleChanged(ScaleChangedEventArgs e)
        {
            // Copying the delegate into a local first means the null check and the call both use
            // the same delegate.
            EventHandler<ScaleChangedEventArgs> handler = onScaleChangedEvent;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnDialogClose()
        {
            var handler = onDialogCloseEvent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }

            // Subscribers are cleared after the close event, so listeners must be added again for
            // every showing.
            onScaleChangedEvent = null;
            onDialogCloseEvent = null;

            ResetToDefault();
        }
    }
}
