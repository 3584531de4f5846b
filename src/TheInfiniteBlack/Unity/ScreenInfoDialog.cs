/*
 * Dialog that writes a live text report of screen and UI scaling values into label and rebuilds it
 * every frame while enabled. The report covers the UI camera's aspect, the reported resolution,
 * size and DPI, the DPI-adjusted height, and the scaling settings of the UIRoot above this dialog.
 * The camera is looked up in OnEnable, which has to run before the first Update.
 */
using System.Linq;
using System.Text;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity {
    public class ScreenInfoDialog : DialogBase {
        public UILabel label;
        public UISwitchControl adjustByDpiToggle;

        private Camera _uiCamera;

        public void UpdateScreenInfo() {
            var sb = new StringBuilder();

            sb.AppendFormat("Camera Aspect Ratio: {0}\n", _uiCamera.aspect);
            sb.AppendFormat("Reported Resolution: {0}x{1}\n", Screen.currentResolution.width, Screen.currentResolution.height);
            sb.AppendFormat("Reported Height: {0}\n", Screen.height);
            sb.AppendFormat("Reported Width: {0}\n", Screen.width);
            sb.AppendFormat("Reported DPI: {0}\n", Screen.dpi);
            // Puts NGUI's DPI-adjusted value of the raw screen height next to the raw figures
            // above.
            sb.AppendFormat("Height Adjusted By DPI: {0}\n", NGUIMath.AdjustByDPI(Screen.height));

            // The test only checks that some UIRoot exists; the root read below is the one found
            // among this dialog's parents.
            if (UIRoot.list.FirstOrDefault() != null) {
                var root = NGUITools.FindInParents<UIRoot>(gameObject);
                sb.AppendFormat("UIRoot Active Height: {0}\n", root.activeHeight);
                sb.AppendFormat("UIRoot Scaling Style: {0}\n", root.scalingStyle);
                // Flexible scaling uses the minimum and maximum heights; every other style
                // reports the manual height.
                if (root.scalingStyle == UIRoot.Scaling.Flexible) {
                    sb.AppendFormat("UIRoot Maximum Height: {0}\n", root.maximumHeight);
                    sb.AppendFormat("UIRoot Minimum Height: {0}\n", root.minimumHeight);
                }
                else {
                    sb.AppendFormat("UIRoot Manual Height: {0}\n", root.manualHeight);
                }
                sb.AppendFormat("UIRoot Adjust by DPI: {0}\n", root.adjustByDPI);
                sb.AppendFormat("UIRoot Pixel Size Adjustment: {0}\n", root.pixelSizeAdjustment);
            }

            label.text = sb.ToString();
        }

        /// <summary>
        /// Nothing to hook; Update polls the report instead.
        /// </summary>
        protected override void OnRegisterEventHandlers() {
        }

        protected override void OnUnRegisterEventHandlers() {
        }

        private void Start() {}

        /// <summary>
        /// Declared with new to hide the base method, so base.OnEnable has to be called explicitly
        /// to keep the dialog's own enable handling.
        /// </summary>
        private new void OnEnable() {
            base.OnEnable();
            _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }

        /// <summary>
        /// The whole report string is rebuilt on every frame the dialog is open.
        /// </summary>
        private void Update() {
            UpdateScreenInfo();
        }
    }
}
