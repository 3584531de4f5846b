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

        public static StartSettings Load() {
            var file = Path.Combine(AppContext.BaseDirectory, "settings.json");
            return File.Exists(file) ? JsonConvert.DeserializeObject<StartSettings>(File.ReadAllText(file)) : new StartSettings();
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
