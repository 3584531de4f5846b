/*
 * Singleton that holds the UI scaling settings and copies them onto every UI root that opts into
 * managed scaling. ApplyChanges writes the settings to each SBUIRoot whose managedScale is set,
 * then raises _hasChanged. Update runs ApplyChanges when that flag is set or the screen size
 * differs from the last one seen, and clears the flag afterwards. A new screen size first replaces
 * manualHeight with a best-fit value.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity {
    public class UIScaleManager : UI.PreInstantiatedSingleton<UIScaleManager> {
        public int manualWidth = 1280;
        public int manualHeight = 720;
        public int minimumHeight = 320;
        public int maximumHeight = 1536;

        public UIRoot.Scaling scalingStyle = UIRoot.Scaling.Flexible;
        public bool fitWidth;
        public bool fitHeight;
        public bool adjustByDPI;
        public bool shrinkPortraitUI;

        /// <summary>
        /// Do all of the magic for scaling the ui.
        /// </summary>
        public static void UpdateUiScale() {
            // Applies at once; because ApplyChanges also raises _hasChanged, Update applies the
            // same settings again on the next frame.
            UIScaleManager.Instance.ApplyChanges();
        }

        /// <summary>
        /// Reset the ui scale back to default.
        /// </summary>
        public void ResetUIScale() {
            // Takes effect on the next ApplyChanges, through UpdateUiScale or a screen size
            // change.
            manualHeight = Screen.height;
        }

        private void ApplyChanges() {
            Debug.Log($"ApplyChanged - Applying UI Scale Changes");
            Library.Log.I(this, "ApplyChanged", "Applying UI Scale Changes");
            foreach (var uiRoot in UIRoot.list) {
                var sbUiRoot = uiRoot as SBUIRoot;
                // Plain UIRoots, and SBUIRoots without managedScale, keep their own settings.
                if ((sbUiRoot == null) || (!sbUiRoot.managedScale)) {
                    continue;
                }
                sbUiRoot.scalingStyle = scalingStyle;
                sbUiRoot.manualWidth = manualWidth;
                sbUiRoot.manualHeight = manualHeight;
                sbUiRoot.minimumHeight = minimumHeight;
                sbUiRoot.maximumHeight = maximumHeight;
                sbUiRoot.fitWidth = fitWidth;
                sbUiRoot.fitHeight = fitHeight;
                uiRoot.adjustByDPI = adjustByDPI;
                uiRoot.shrinkPortraitUI = shrinkPortraitUI;
            }
            _hasChanged = true;
        }

        protected override void Awake() {
            base.Awake();
            // Recording the starting size keeps the first Update from treating it as a resize.
            _prevScreenHeight = Screen.height;
            _prevScreenWidth = Screen.width;
        }

        // Update is called once per frame
        private void Update() {            
            // A new screen size picks its best-fit height, which is then applied below.
            if ((Screen.height != _prevScreenHeight) || (Screen.width != _prevScreenWidth)) {
                OnScreenSizeChanged();
                _hasChanged = true;
            }

            if (!_hasChanged) {
                return;
            }
            ApplyChanges();
            _hasChanged = false;
        }

        private void OnScreenSizeChanged() {
            // When screen is resized, change our height to apply best fit.
            var aspect = (float) Screen.width / Screen.height;
            int targetHeight;
            // Under 3:2 the height follows a 960-wide layout: 1024×768 (aspect 1.33) gives 768 ×
            // 960 / 1024 = 720, and portrait 1080×1920 gives 1707. At 3:2 or wider, such as
            // 1920×1080, the height is fixed at 640.
            if (aspect < 1.5f) {
                targetHeight = Mathf.RoundToInt((Screen.height * 960f) / Screen.width);
            } else {
                targetHeight = 640;
            }
            manualHeight = targetHeight;
            // Stored so that Update treats this size as handled.
            _prevScreenHeight = Screen.height;
            _prevScreenWidth = Screen.width;
        }

        private bool _hasChanged;
        private int _prevScreenHeight;
        private int _prevScreenWidth;
    }
}
