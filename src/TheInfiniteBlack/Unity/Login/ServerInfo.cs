/*
 * Loads the server list from a web file and exposes it through one static instance. LoadFromWeb
 * fetches "serverInfo", waiting three seconds between retries while the text is empty. It then
 * parses each line as six '%'-separated fields into a ServerStatusInfo whose id is the line index,
 * skips malformed lines and finally sets isLoaded. Pausing the app clears isLoaded and loadError,
 * so readers wait for a fresh load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.Login
{
    [Serializable]
    public class ServerStatusInfo
    {
        /// <summary>
        /// Index of the server's line in the file, not its position in the list.
        /// </summary>
        public sbyte id;
        public string name;
        public string launchDate;
        public string rules;
        public string players;
        public bool isOpen;
        public bool isAcceptingNewPlayers;

        public string statsText
        {
            // Three lines for the stats label; for example fields "A", "B" and "C" give "A\nB\nC".
            get { return string.Format("{0}\n{1}\n{2}", launchDate, rules, players); }
        }

        public override string ToString()
        {
            return string.Format("server:{0} {1} {2} {3} {4} {5} {6}", id, name, launchDate, rules, players, isOpen,
                                 isAcceptingNewPlayers);
        }
    }

    public class ServerInfo : MonoBehaviour
    {
        private readonly List<ServerStatusInfo> _serverStatus = new List<ServerStatusInfo>(10);

        public static ServerInfo Instance { get; private set; }
        /// <summary>
        /// Reads through Instance, so it returns the singleton's live list whichever component is
        /// used.
        /// </summary>
        public IEnumerable<ServerStatusInfo> serverStatus { get { return Instance._serverStatus; } }

        public bool isLoaded { get; private set; }

        public string loadError { get; private set; }

        public IEnumerator LoadFromWeb()
        {
            isLoaded = false;

            while (!isLoaded)
            {
                IWebFileLoadOperation request = PreInstantiatedSingleton<WebFileManager>.Instance.LoadFile("serverInfo");
                yield return request;

                // An empty reply is retried every three seconds, with no upper limit on attempts.
                while (string.IsNullOrEmpty(request.fileText))
                {
                    yield return new WaitForSeconds(3);

                    request = PreInstantiatedSingleton<WebFileManager>.Instance.LoadFile("serverInfo");
                    yield return request;
                }

                string[] lines = request.fileText.Split(new[] { "\r\n", "\n" },
                                                     StringSplitOptions.None);

                // The old list is cleared only after a non-empty file arrives, so it stays
                // readable while retries continue.
                _serverStatus.Clear();
                for (int i = 0; i < lines.Length; i++)
                {

                    string[] line = lines[i].Split('%');
                    // A valid line looks like "Name%date%rules%players%True%False"; a trailing
                    // empty line gives one field and is skipped.
                    if (line.Length != 6)
                    {
                        Log.D(this, "LoadServerInfo", string.Format("Format error line {0}. Length is {1}, expected 6.", i, line.Length));
                        continue;
                    }

                    bool isOpen;

                    if(!bool.TryParse(line[4], out isOpen))
                    {
                        Log.D(this, "LoadServerInfo", string.Format("Parse error line {0}. Could not convert isOpen string {1} to bool.", i, line[4]));
                        continue;
                    }

                    bool isAcceptingNewPlayers;

                    if (!bool.TryParse(line[5], out isAcceptingNewPlayers))
                    {
                        Log.D(this, "LoadServerInfo", string.Format("Parse error line {0}. Could not convert isAcceptingNewPlayers string {1} to bool.", i, line[5]));
                        continue;
                    }


                    var info = new ServerStatusInfo()
                    {
                        id = (sbyte)i,
                        name = line[0],
                        launchDate = line[1],
                        rules = line[2],
                        players = line[3],
                        isOpen = isOpen,
                        isAcceptingNewPlayers = isAcceptingNewPlayers
                    };

                    Debug.Log(info);
                    _serverStatus.Add(info);
                }
                Log.D(this, "LoadServerInfo", "ServerInfo Loaded");
                // There is no yield between Clear and here, so readers on other frames never see a
                // partly filled list.
                isLoaded = true;
            }
        }

        void Awake()
        {
            // A second copy removes only this component, not its GameObject.
            if (Instance != null && Instance != this)
            {
                Destroy(this);
                return;
            }

            if (Instance == null)
                Instance = this;
        }

        void OnApplicationPause(bool isPaused)
        {
            // Readers such as the login window's init coroutine wait again until MotdWindow
            // restarts LoadFromWeb on resume.
            if (isPaused)
            {
                loadError = string.Empty;
                isLoaded = false;
            }
        }
    }
}
