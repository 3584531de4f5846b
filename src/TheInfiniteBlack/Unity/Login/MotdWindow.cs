/*
 * Shows the message of the day and keeps the login button disabled until both the MOTD file and
 * the server list have loaded. OnEnable, and resuming from pause, post a loading notice and start
 * two coroutines: LoadMotdFile, which retries until the file loads and stores its lines, and
 * ServerInfo.LoadFromWeb. Update reads the shared flags each frame. A load error from either
 * source shows an error notice and disables login; otherwise, once both loads finish, it prints
 * the MOTD lines and enables login. Three buttons open fixed pages in a full-screen inline
 * browser.
 */
using System;
using System.Collections;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.Login

{
    public class MotdWindow : MonoBehaviour
    {
        public UITextList motdTextList;
        public UILabel clientVersionLabel;
        public SBUIButton loginButton;

        /// <summary>
        /// Set by LoadMotdFile only after the lines are stored; reset on enable and on pause.
        /// </summary>
        private bool _motdFileLoaded;
        /// <summary>
        /// Error from the latest failed MOTD attempt, or empty after a success; while it is
        /// non-empty, Update holds the error notice.
        /// </summary>
        private string _motdFileLoadError;
        /// <summary>
        /// True while Update still has to show the MOTD; it is cleared after display so the lines
        /// are added only once per load.
        /// </summary>
        private bool _checkFiles;

        /// <summary>
        /// Split MOTD lines, which are released once copied into the list.
        /// </summary>
        private string[] _motdText;
        /// <summary>
        /// Keeps the error notice from being cleared and re-added every frame while the error
        /// lasts.
        /// </summary>
        private bool _showingError;

        public void OpenTutorial()
        {
			InlineWebBrowser.ShowFullScreen ("http://www.gamestudio.example/tib/tutorial.php?mobile=1");
        }

        public void OpenForums()
        {
			InlineWebBrowser.ShowFullScreen("https://www.gamestudio.example/forum/?cat=2&mobile=1");
        }

        public void OpenWiki()
        {
			InlineWebBrowser.ShowFullScreen("https://www.gamestudio.example/tib/wiki/");
        }

        // Use this for initialization
        void Start()
        {
            // initially disable button until we are sure WWW calls were successful
            loginButton.isEnabled = false;
        }

        /// <summary>
        /// Resets the load flags and restarts both loads each time the window opens.
        /// </summary>
        void OnEnable()
        {
            clientVersionLabel.text = TibProxy.Instance.clientVersion;
            _motdFileLoaded = false;
            _checkFiles = true;
            motdTextList.Clear();
            motdTextList.Add("-=[ Loading MOTD, Please wait. ]=-");
            motdTextList.Add("-=[ If this does not load please check your network connection ]=-");

            StartCoroutine(LoadMotdFile());
            StartCoroutine(ServerInfo.Instance.LoadFromWeb());
        }

        void OnDisable()
        {
            this.LogD("Hiding Banner View");
        }

        /// <summary>
        /// Pausing disables login and resets the flags; resuming reposts the loading notice and
        /// reloads both files, since ServerInfo also clears its loaded flag on pause.
        /// </summary>
        void OnApplicationPause(bool isPaused)
        {
            if (isPaused)
            {
                loginButton.isEnabled = false;
                _motdFileLoaded = false;
                _checkFiles = true;
                _showingError = false;
            }

            if (!isPaused)
            {
                motdTextList.Clear();
                motdTextList.Add("-=[ Loading MOTD, Please wait. ]=-");
                motdTextList.Add("-=[ If this does not load please check your network connection ]=-");

                StartCoroutine(LoadMotdFile());
                StartCoroutine(ServerInfo.Instance.LoadFromWeb());
            }
        }

        bool filesLoaded
        {
            // Login needs both the server list and the MOTD.
            get { return ServerInfo.Instance.isLoaded && _motdFileLoaded; }
        }

        bool wwwError
        {
            get { return !string.IsNullOrEmpty(ServerInfo.Instance.loadError) || !string.IsNullOrEmpty(_motdFileLoadError); }
        }

        // Update is called once per frame
        void Update()
        {
            // check loads, enable login
            if (wwwError)
            {
                loginButton.isEnabled = false;
                if (!_showingError)
                {
                    motdTextList.Clear();
                    motdTextList.Add("-=[ Error loading Web files.  Please check your Internet connection. ]=-");
                    // Re-armed so that, once the error clears and both loads are done, the MOTD is
                    // displayed.
                    _checkFiles = true;
                    _showingError = true;
                }
            }
            else if (_checkFiles && filesLoaded)
            {
                _showingError = false;
                _checkFiles = false;
                motdTextList.Clear();
                // _motdText is set before _motdFileLoaded becomes true, so it is non-null whenever
                // this branch is reached.
                for (int i = 0; i < _motdText.Length; i++)
                {
                    motdTextList.Add(_motdText[i]);
                }
                _motdText = null;
                loginButton.isEnabled = true;
            }
        }

        IEnumerator LoadMotdFile()
        {
            // Wait one frame before starting the WWW calls
            yield return new WaitForEndOfFrame();

            bool again = true;

            IWebFileLoadOperation request = PreInstantiatedSingleton<WebFileManager>.Instance.LoadFile("motd");

            // A failed attempt is reissued at once with no delay, and the loop only ends on
            // success.
            while (again)
            {
                yield return request;

                if (!request.wwwLoadSuccess)
                {
                    // Recording the error while retrying keeps login disabled and the error notice
                    // visible until a retry succeeds.
                    _motdFileLoadError = request.wwwError;
                    request = PreInstantiatedSingleton<WebFileManager>.Instance.LoadFile("motd");
                }
                else
                {
                    _motdFileLoadError = string.Empty;
                    again = false;
                }
            }

            string text = request.fileText;
            // Splits on CRLF or LF and keeps empty lines; for example "a\r\n\r\nb" gives "a", ""
            // and "b".
            _motdText = text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            _motdFileLoaded = true;
        }
    }

}
