using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Start;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
    /// <summary>
    /// The program as the start runs it: the server stand-in on loopback, the boot scene, then the
    /// login screen. Lines are the start's input lines.
    /// </summary>
    public sealed class Game : IDisposable {
        public readonly string dataPath;
        public readonly Scenes scenes;

        public Game(string dataPath = null, Action<Scenes> beforeStart = null) {
            Engine.Reset();
            typeof(TibProxy).GetProperty("gameState").SetValue(null, null);
            typeof(TibProxy).GetProperty("UseDevServer").SetValue(null, false);
            _ownsData = dataPath == null;
            this.dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            scenes = new Scenes(new StartSettings { serverPort = 0, dataPath = this.dataPath });
            if (beforeStart != null) {
                beforeStart(scenes);
            }
            scenes.Start();
        }

        public int activeScene {
            get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex; }
        }

        /// <summary>
        /// Runs frames (a little real time each, for the server) until the condition holds.
        /// </summary>
        public void Until(Func<bool> condition, int maxFrames = 3000) {
            for (var i = 0; i < maxFrames; i++) {
                if (condition()) {
                    return;
                }
                Engine.RunFrame();
                Thread.Sleep(1);
            }
            Assert.True(condition(), "condition not met in " + maxFrames + " frames; scene " + activeScene + " shows:\n" + Commands.Show());
        }

        public void Frames(int n) {
            for (var i = 0; i < n; i++) {
                Engine.RunFrame();
            }
        }

        /// <summary>
        /// Runs the boot scene until the login screen shows the message of the day.
        /// </summary>
        public Game AtLogin() {
            Until(() => activeScene == Scenes.LoginScene && Find<TheInfiniteBlack.Unity.Login.MotdWindow>()?.loginButton.isEnabled == true);
            return this;
        }

        public string Run(string line) {
            return Commands.Run(line, Frames);
        }

        /// <summary>
        /// The first active component of the type, or any when none is active.
        /// </summary>
        public static T Find<T>() where T : Component {
            return UnityEngine.Object.FindObjectsOfType<T>(true).OrderBy(c => c.gameObject.activeInHierarchy ? 0 : 1).FirstOrDefault();
        }

        public static PopupMessageDialog popup {
            get { return DialogManager.GetDialog<PopupMessageDialog>(); }
        }

        /// <summary>
        /// The create-account panel filled in and submitted, as a user does it.
        /// </summary>
        public void CreateAccount(string name, string password1, string password2, int server = 0, bool remember = false) {
            Run("call UIWindowHelper.Show CreateAccountPanel");
            Run("set CreateAccountWindow.rememberPasswordToggle.value " + remember);
            Run($"set CreateAccountWindow.server{server}.isSelected true");
            Run("set CreateAccountWindow.accountNameInput.value " + name);
            Run("set CreateAccountWindow.passwordInput1.value " + password1);
            Run("set CreateAccountWindow.passwordInput2.value " + password2);
            Run("call CreateAccountWindow.OnCreateNewAccount");
        }

        /// <summary>
        /// The login panel filled in and submitted.
        /// </summary>
        public void Login(string name, string password, int server = 0) {
            Run("call UIWindowHelper.Show LoginPanel");
            Until(() => Find<TheInfiniteBlack.Unity.Login.LoginWindow>().server0.serverInfo != null);
            Run($"set LoginWindow.server{server}.isSelected true");
            Run("set LoginWindow.accountNameInput.value " + name);
            Run("set LoginWindow.accountPasswordInput.value " + password);
            Run("call LoginWindow.OnLoginButtonClicked");
        }

        public bool inMainScene {
            get {
                return activeScene == Scenes.MainScene && !TheInfiniteBlack.Unity.SceneManager.Instance.isLoadingMainGame
                    && TibProxy.gameState != null && TibProxy.gameState.IsLoggedIn;
            }
        }

        public void Dispose() {
            scenes.Stop();
            Engine.Reset();
            if (_ownsData && Directory.Exists(dataPath)) {
                Directory.Delete(dataPath, true);
            }
        }

        private readonly bool _ownsData;
    }
}
