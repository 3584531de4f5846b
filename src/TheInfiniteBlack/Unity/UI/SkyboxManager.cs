/*
 * Controls the background behind the scene camera: a rotating Unity skybox, a UITexture picture,
 * or a plain camera color. One instance is kept in a static field. Start and the settings-updated
 * handler choose the style from the account's Background setting: Skybox when it is on, SolidColor
 * when it is off. UpdateSkyboxStyle then switches the skybox, its rotation tween and the
 * background texture to match. UpdateUniverseBackground swaps in the rift or normal material or
 * texture for the current style.
 */
using UnityEngine;


namespace TheInfiniteBlack.Unity.UI {
    public class SkyboxManager : MonoBehaviour {
        /// <summary>
        /// The style of skybox to render.
        /// </summary>
        public enum SkyboxStyle {
            /// <summary>
            /// A proper skybox using Unity's skybox rendering.
            /// </summary>
            Skybox,

            /// <summary>
            /// A texture in UITexture to simulate a skybox.
            /// </summary>
            Texture,

            /// <summary>
            /// Solid color to fill the background
            /// </summary>
            SolidColor,
        }

        /// <summary>
        /// Camera whose background color shows through in SolidColor style.
        /// </summary>
        public Camera skyboxCamera;

        public Skybox skybox;
        public Material normalSkyboxMaterial;
        public Material riftSkyboxMaterial;

        /// <summary>
        /// Rotation tween on the skybox, rewound and stopped whenever the style is not Skybox.
        /// </summary>
        public TweenRotation skyboxTweener;

        public Color backgroundColor;

        public UITexture backgroundTexture;
        public Texture2D normalTexture;
        public Texture2D riftTexture;
        public SkyboxStyle style;

        public static SkyboxManager Instance => _instance;

        protected virtual void Awake() {
            // A second manager destroys its whole GameObject, not just this component, so any
            // other components on that object go with it.
            if ((_instance != null) && (_instance != this)) {
                Destroy(this.gameObject);
                return;
            }

            if (null == _instance) {
                _instance = this.gameObject.GetComponent<SkyboxManager>();
            }
        }

        [ContextMenu("Update Skybox Style")]
        public void UpdateSkyboxStyle() {
            // Styles other than Skybox rewind the tween and reset the skybox rotation, so
            // switching back to Skybox starts from the initial orientation.
            switch (style) {
                case SkyboxStyle.Skybox:
                    skybox.enabled = true;
                    skyboxTweener.enabled = true;
                    NGUITools.SetActive(backgroundTexture.gameObject, false);
                    break;

                case SkyboxStyle.Texture:
                    skybox.enabled = false;
                    skyboxTweener.ResetToBeginning();
                    skyboxTweener.enabled = false;
                    skybox.transform.rotation = Quaternion.identity;
                    NGUITools.SetActive(backgroundTexture.gameObject, true);
                    break;

                case SkyboxStyle.SolidColor:
                    skybox.enabled = false;
                    skyboxTweener.ResetToBeginning();
                    skyboxTweener.enabled = false;
                    skybox.transform.rotation = Quaternion.identity;
                    NGUITools.SetActive(backgroundTexture.gameObject, false);
                    // Only SolidColor writes the camera color; the other styles leave it as it
                    // was.
                    skyboxCamera.backgroundColor = backgroundColor;
                    break;
            }
        }

        public void UpdateUniverseBackground(bool rift) {
            // SolidColor has no rift variant and is left unchanged.
            switch (style) {
                case SkyboxStyle.Skybox:
                    skybox.material = rift ? riftSkyboxMaterial : normalSkyboxMaterial;
                    break;

                case SkyboxStyle.Texture:
                    backgroundTexture.mainTexture = rift ? riftTexture : normalTexture;
                    break;
            }
        }

        private bool isRiftView {
            get { return _isRift; }
            set {
                if (_isRift == value) {
                    return;
                }

                _isRift = value;
                _updateSkybox = true;
            }
        }

        // Use this for initialization
        private void Start() {
            // Settings choose only between Skybox and SolidColor here and in the settings handler.
            style = TibProxy.accountManager.systemSettings.Background ? SkyboxStyle.Skybox : SkyboxStyle.SolidColor;
            // Every part is switched off and the color set first, so UpdateSkyboxStyle starts from
            // a known state whatever the scene was saved with.
            skybox.enabled = false;
            skyboxTweener.enabled = false;
            NGUITools.SetActive(backgroundTexture.gameObject, false);
            skyboxCamera.backgroundColor = backgroundColor;
            _isRift = false;
            UpdateSkyboxStyle();
        }

        private void AccountManager_onSettingsUpdatedEvent(object sender, SettingsUpdatedEventEventArgs e) {
            var newStyle = TibProxy.accountManager.systemSettings.Background ? SkyboxStyle.Skybox : SkyboxStyle.SolidColor;
            // The background is rebuilt only when the setting actually changes the style.
            if (style != newStyle) {
                style = newStyle;
                UpdateSkyboxStyle();
            }
        }

        private void OnEnable() {
            // Removing before adding keeps a single subscription if OnEnable runs more than once.
            TibProxy.accountManager.onSettingsUpdatedEvent -= AccountManager_onSettingsUpdatedEvent;
            TibProxy.accountManager.onSettingsUpdatedEvent += AccountManager_onSettingsUpdatedEvent;
        }

        private void OnDisable() {
            // Unsubscribes only when an account manager exists; OnEnable, by contrast, expects
            // one.
            if (TibProxy.accountManager != null) {
                TibProxy.accountManager.onSettingsUpdatedEvent -= AccountManager_onSettingsUpdatedEvent;
            }
        }

        /// <summary>
        /// Set by the first manager to wake and read through Instance.
        /// </summary>
        private static SkyboxManager _instance;
        private bool _updateSkybox;
        private bool _isRift;
    }
}
