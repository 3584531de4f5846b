using System;
using System.IO;
using Newtonsoft.Json;

namespace Start {
    /// <summary>
    /// The start's settings (settings.json beside the program): where the server stand-in listens
    /// and where the web host's files are.
    /// </summary>
    public class StartSettings {
        public string serverHost = "127.0.0.1";

        /// <summary>
        /// The test server the settings window's dev-server login switches to.
        /// </summary>
        public string devServerHost = "127.0.0.1";

        /// <summary>
        /// 0 picks any free port.
        /// </summary>
        public int serverPort;

        public string clientVersion = "1.0.0";

        /// <summary>
        /// Folder of the web host's files, relative to the project root.
        /// </summary>
        public string webRoot = "stubs/web";

        /// <summary>
        /// The engine's persistent data path; empty keeps the engine's default.
        /// </summary>
        public string dataPath = "";

        /// <summary>
        /// False joins the server already listening at serverHost:serverPort (a second client).
        /// </summary>
        public bool launchServer = true;

        /// <summary>
        /// True plays offline: the boot scene holds MockTibProxy, a login makes a mock game and no
        /// server is started.
        /// </summary>
        public bool mock;

        /// <summary>
        /// settings.json beside the program, then each argument name=value over it.
        /// </summary>
        public static StartSettings Load(string[] args) {
            var file = Path.Combine(AppContext.BaseDirectory, "settings.json");
            var settings = File.Exists(file) ? JsonConvert.DeserializeObject<StartSettings>(File.ReadAllText(file)) : new StartSettings();
            foreach (var arg in args) {
                var pair = arg.Split(new[] { '=' }, 2);
                var field = typeof(StartSettings).GetField(pair[0]);
                if (pair.Length < 2 || field == null) {
                    throw new ArgumentException("not a setting: " + arg);
                }
                field.SetValue(settings, Convert.ChangeType(pair[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
            return settings;
        }

        /// <summary>
        /// The folder that holds Game.csproj, found upward from the program.
        /// </summary>
        public static string ProjectRoot() {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent) {
                if (File.Exists(Path.Combine(dir.FullName, "Game.csproj"))) {
                    return dir.FullName;
                }
            }
            return Directory.GetCurrentDirectory();
        }
    }
}
