using TheInfiniteBlack.Library;

namespace TheInfiniteBlack.Unity {
    public enum ClientLogLevel {
        Debug,
        Info,
        Warning,
        Error
    }

    /// <summary>
    /// The client's logger: writes the library's lines at or above clientLogLevel to the engine's
    /// log; with Debug set each line also names its sender and method.
    /// </summary>
    public class ClientLogger : ILogger {
        public bool Debug { get; set; }

        public ClientLogLevel clientLogLevel { get; set; }

        public void D(object sender, string method, string message) {
            Write(ClientLogLevel.Debug, sender, method, message);
        }

        public void I(object sender, string method, string message) {
            Write(ClientLogLevel.Info, sender, method, message);
        }

        public void W(object sender, string method, string message) {
            Write(ClientLogLevel.Warning, sender, method, message);
        }

        public void E(object sender, string method, string message) {
            Write(ClientLogLevel.Error, sender, method, message);
        }

        private void Write(ClientLogLevel level, object sender, string method, string message) {
            if (level < clientLogLevel) {
                return;
            }
            var line = Debug ? string.Format("{0} {1}.{2}(): {3}", level, sender == null ? "" : sender.GetType().Name, method, message) : level + ": " + message;
            UnityEngine.Debug.Log(line);
        }
    }
}
