/*
 * Debug panel for trying UI scaling at runtime. A slider maps its 0–1 value onto a height between
 * minScaleHeight and maxScaleHeight and stores it as UIScaleManager's manual height. A toggle sets
 * adjust-by-DPI, and ToggleScaleStyle flips between Flexible and Constrained; both of those
 * reapply scaling at once. UpdateScreenInfo writes a screen and UIRoot report using the camera
 * found in Awake, and Update refreshes it every eleventh frame.
 */
using System.Linq;
using System.Text;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity {
    public class ScreenManagerDebugWindow : MonoBehaviour {
        public UILabel label;
        public UISlider uiScaleSlider;
        public int minScaleHeight;
        public int maxScaleHeight;
        public UISwitchControl adjustByDpiToggle;

        private int _nextUpdateFrame;
        private Camera _uiCamera;

        public void UpdateUIScale() {
            if (UIPopupList.current != null) {
                switch (UIPopupList.current.value) {
                    case "Tiny":
                        break;
                    case "Small":
                        break;
                    case "Normal":
                        break;
                    case "Larger":
                        break;
                }
            }
        }

        public void OnScaleSliderChange() {
            if (UIProgressBar.current != null) {
                // Linear map from slider to height: with 320 and 1536, a value of 0.5 gives 320 +
                // 1216 × 0.5 = 928, rounded to the nearest int.
                var newScale = Mathf.RoundToInt(minScaleHeight + (maxScaleHeight - minScaleHeight) * UIProgressBar.current.value);
                Debug.Log($"New manual height: {newScale}");
                // Only the stored height changes here; it reaches the UI roots the next time
                // UIScaleManager applies its settings.
                UIScaleManager.Instance.manualHeight = newScale;
            }
        }

        public void OnAdjustByDpiChange() {
            // Reads the toggle's current state and reapplies scaling straight away.
            UIScaleManager.Instance.adjustByDPI = adjustByDpiToggle.value;
            UIScaleManager.UpdateUiScale();
        }

        public void ToggleScaleStyle() {
            // Every style other than Flexible, not only Constrained, switches to Flexible.
            if (UIScaleManager.Instance.scalingStyle == UIRoot.Scaling.Flexible) {
                UIScaleManager.Instance.scalingStyle = UIRoot.Scaling.Constrained;
            }
            else {
                UIScaleManager.Instance.scalingStyle = UIRoot.Scaling.Flexible;
            }
            UIScaleManager.UpdateUiScale();
        }

        public void UpdateScreenInfo() {
            var sb = new StringBuilder();

            sb.AppendFormat("Camera Aspect Ratio: {0}\n", _uiCamera.aspect);
            sb.AppendFormat("Reported Resolution: {0}x{1}\n", Screen.currentResolution.width, Screen.currentResolution.height);
            sb.AppendFormat("Reported Height: {0}\n", Screen.height);
            sb.AppendFormat("Reported Width: {0}\n", Screen.width);
            sb.AppendFormat("Reported DPI: {0}\n", Screen.dpi);
            sb.AppendFormat("Height Adjusted By DPI: {0}\n", NGUIMath.AdjustByDPI(Screen.height));

            if (UIRoot.list.FirstOrDefault() != null) {
                // Reports the first UIRoot in NGUI's list, whatever its relation to this window.
                var root = UIRoot.list.First();
                sb.AppendFormat("UIRoot Active Height: {0}\n", root.activeHeight);
                sb.AppendFormat("UIRoot Scaling Style: {0}\n", root.scalingStyle);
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

        private void Awake() {
            // Camera that renders this window's layer, read for the aspect line of the report.
            _uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        }

        private void Start() {
            // Inverse of the slider mapping, starting the slider at the current screen height: 928
            // with 320 and 1536 gives (928 − 320) / 1216 = 0.5. maxScaleHeight has to differ from
            // minScaleHeight, and heights outside the range give values outside 0–1.
            var sliderOffset = ((float) (Screen.height) - minScaleHeight) / (maxScaleHeight - minScaleHeight);
            Debug.Log($"starting slider value: {sliderOffset} - {minScaleHeight} {maxScaleHeight}");
            uiScaleSlider.value = sliderOffset;
        }

        // Update is called once per frame
        private void Update() {
            // Throttle: a refresh on frame 100 sets the marker to 110, frames up to 110 return
            // here, and frame 111 refreshes again.
            if (_nextUpdateFrame >= Time.frameCount) {
                return;
            }
            UpdateScreenInfo();
            _nextUpdateFrame = Time.frameCount + 10;
        }
    }
}
