using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Start {
    /// <summary>
    /// The start: plays the engine. It builds the scenes, runs frames, and reads input lines:
    /// show | call Component[.field...].Method [args] | set Component[.field...].member value |
    /// frames n | quit.
    /// </summary>
    public static class Program {
        /// <summary>
        /// Real time a frame takes, so the server's answers arrive while frames run.
        /// </summary>
        private const int FrameMilliseconds = 10;

        public static int Main(string[] args) {
            var scenes = new Scenes(StartSettings.Load(args));
            scenes.Start();
            // Run the boot scene until the login screen is up.
            Frames(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == Scenes.LoginScene, 2000);
            Frames(null, 30);

            string line;
            while ((line = Console.ReadLine()) != null) {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) {
                    continue;
                }
                if (line == "quit") {
                    break;
                }
                try {
                    Console.Write(Commands.Run(line, n => Frames(null, n)));
                }
                catch (Exception ex) {
                    Console.WriteLine("error: " + (ex.InnerException ?? ex).Message);
                }
            }
            scenes.Stop();
            return 0;
        }

        private static void Frames(Func<bool> until, int max) {
            for (var i = 0; i < max && (until == null || !until()); i++) {
                Engine.RunFrame();
                Thread.Sleep(FrameMilliseconds);
            }
        }
    }
}
