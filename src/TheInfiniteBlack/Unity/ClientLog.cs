using TheInfiniteBlack.Library;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// The client's logger, which is the library's: setting it sets Log.Logger.
    /// </summary>
    public static class ClientLog {
        public static ILogger Instance {
            get { return Log.Logger; }
            set { Log.Logger = value; }
        }
    }
}
