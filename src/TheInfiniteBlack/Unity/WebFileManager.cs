using System.Collections.Generic;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Maps file aliases ("motd", "serverInfo", "portraitResources" ...) to the addresses the game's
    /// web host serves them from, and loads those text files.
    /// </summary>
    public class WebFileManager : PreInstantiatedSingleton<WebFileManager> {
        /// <summary>
        /// Alias to address. Entries used as formats (portraitResources) are read by their callers.
        /// </summary>
        public Dictionary<string, string> definedUriLocations = new Dictionary<string, string>();

        /// <summary>
        /// Starts loading the file behind an alias; an unknown alias gives a failed operation.
        /// </summary>
        public IWebFileLoadOperation LoadFile(string alias) {
            string url;
            if (!definedUriLocations.TryGetValue(alias, out url)) {
                this.LogW("LoadFile() - unknown alias: " + alias);
                return new WebFileLoadOperation(null, "Unknown web file alias: " + alias);
            }

            this.LogD("LoadFile() - " + alias + " from " + url);
            return new WebFileLoadOperation(new UnityEngine.WWW(url), null);
        }

        /// <summary>
        /// Waits on a WWW request and exposes its result.
        /// </summary>
        private class WebFileLoadOperation : CustomYieldInstruction, IWebFileLoadOperation {
            public WebFileLoadOperation(UnityEngine.WWW www, string error) {
                _www = www;
                _error = error;
            }

            public override bool keepWaiting {
                get { return (_www != null) && !_www.isDone; }
            }

            public bool wwwLoadSuccess {
                get { return string.IsNullOrEmpty(wwwError) && (_www != null) && _www.isDone; }
            }

            public string wwwError {
                get { return (_www == null) ? _error : _www.error; }
            }

            public string fileText {
                get { return wwwLoadSuccess ? _www.text : null; }
            }

            private readonly UnityEngine.WWW _www;
            private readonly string _error;
        }
    }
}
