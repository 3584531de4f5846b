/*
 * Singleton that switches between a login scene and a main game scene, each chosen by alias from
 * sceneInfos. Awake resolves the two aliases to SceneInfo entries and logs an error for each one
 * it cannot find. GotoMainGameScene and GotoLoginScene start the LoadScene coroutine. That
 * coroutine loads by build index, reapplies UI scaling, closes dialogs and records the scene as
 * current. _isLoadSceneCoroutineRunning and _currentSceneInfo are shared between these entry
 * points and the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity {
    [AdvancedInspector]
    public class SceneManager : PreInstantiatedSingleton<SceneManager> {
        /// <summary>
        /// Indicates whether the login scene should have a button to return to the motd screen.
        /// </summary>
        [Inspect(0)]
        public bool enableReturnToMotd;

        /// <summary>
        /// Scene alias for the login scene.
        /// </summary>
        [Inspect(1)]
        [Restrict("GetAvaliableSceneAliases")]
        public string loginSceneAlias;

        /// <summary>
        /// Scene alias for the main scene.
        /// </summary>
        [Inspect(2)]
        [Restrict("GetAvaliableSceneAliases")]
        public string mainSceneAlias;

        /// <summary>
        /// List of SceneInfo for this game.
        /// </summary>
        [Inspect(10)]
        public List<SceneInfo> sceneInfos;

        /// <summary>
        /// Live read of Unity's active scene build index, shown read-only in the inspector.
        /// </summary>
        [Inspect(11)]
        [ReadOnly]
        public int activeSceneIndex => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex;

        /// <summary>
        /// Raised by GotoMainGameScene and lowered at the end of whichever load finishes next,
        /// whatever scene that load was for.
        /// </summary>
        public bool isLoadingMainGame { get; private set; }

        public void GotoMainGameScene() {
            isLoadingMainGame = true;
            this.LogD($"SceneManager.GotoMainGameScene() Frame: {Time.frameCount}");
            StartCoroutine(LoadScene(_mainSceneInfo));
        }

        public void GotoLoginScene() {
            this.LogD("SceneManager.GoToLoginScene()");
            // Login is skipped when it is already the current scene; the main scene has no such
            // check and loads again on every call.
            if ((_currentSceneInfo == null) || (_currentSceneInfo != _loginSceneInfo)) {
                StartCoroutine(LoadScene(_loginSceneInfo));
            }
        }

        protected override void Awake() {
            base.Awake();

            if (string.IsNullOrEmpty(loginSceneAlias)) {
                this.LogE(new System.Exception("Scene alias not found for login scene."));
            }

            if (string.IsNullOrEmpty(mainSceneAlias)) {
                this.LogE(new System.Exception("Scene alias not found for main scene."));
            }

            // No break: when several entries share an alias, the last one wins.
            for (var i = 0; i < sceneInfos.Count; i++) {
                if (sceneInfos[i].sceneAlias == loginSceneAlias) {
                    _loginSceneInfo = sceneInfos[i];
                }

                if (sceneInfos[i].sceneAlias == mainSceneAlias) {
                    _mainSceneInfo = sceneInfos[i];
                }
            }

            if (_loginSceneInfo == null) {
                this.LogE(new System.Exception("SceneInfo not found for login scene."));
            }

            if (_mainSceneInfo == null) {
                this.LogE(new System.Exception("SceneInfo not found for main game scene."));
            }
        }

        /// <summary>
        /// Only one load runs at a time; a call made while another load is in flight is dropped,
        /// not queued. The running flag is set before the first end-of-frame wait, so a second
        /// call in the same frame is dropped too.
        /// </summary>
        private IEnumerator LoadScene(SceneInfo sceneInfo) {
            if (_isLoadSceneCoroutineRunning) {
                yield break;
            }

            _isLoadSceneCoroutineRunning = true;
            yield return new WaitForEndOfFrame();

            this.LogI("Current scene count: " + UnityEngine.SceneManagement.SceneManager.sceneCount);
            this.LogI($"Starting level load for scene. frame: {Time.frameCount} alias: {sceneInfo.sceneAlias} build index: {sceneInfo.sceneBuildIndex} path: {sceneInfo.scenePath}");

            // Loads by build index, not by path or alias; in Unity's default single mode the
            // loaded scene replaces the scenes open now.
            var async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneInfo.sceneBuildIndex);
            yield return async;

            this.LogI("Loaded level: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            this.LogI("Current scene count: " + UnityEngine.SceneManagement.SceneManager.sceneCount);

            // The stored scaling settings are pushed to the UI roots as soon as the new scene has
            // loaded.
            UIScaleManager.UpdateUiScale();

            // Dialog cleanup waits for the end of two more frames after scaling.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            var popup = DialogManager.Instance.ad as PopupMessageDialog;

            // All dialogs are closed unless DialogManager's ad is a PopupMessageDialog whose
            // canClose is true, in which case every dialog stays open.
            if ((null == popup) || (!popup.canClose)) {
                DialogManager.CloseAllDialogs();
            }

            isLoadingMainGame = false;

            this.LogI(
                $"Scene Loaded. alias: {sceneInfo.sceneAlias} build index: {sceneInfo.sceneBuildIndex} path: {sceneInfo.scenePath}");
            // Updated only after loading finishes, so a GotoLoginScene call during a load compares
            // against the previous scene.
            _currentSceneInfo = sceneInfo;
            _isLoadSceneCoroutineRunning = false;
        }

        /// <summary>
        /// The Restrict attributes on the alias fields name this method in a string, so renaming it
        /// breaks their inspector choice lists.
        /// </summary>
        public string[] GetAvaliableSceneAliases() {
            return sceneInfos.Select(s => s.sceneAlias).ToArray();
        }

        private SceneInfo _loginSceneInfo;
        private SceneInfo _mainSceneInfo;
        private SceneInfo _currentSceneInfo;
        private bool _isLoadSceneCoroutineRunning;
    }
}
