using System.Collections.Generic;

namespace TheInfiniteBlack.Library {
    /// <summary>
    /// Game-wide settings the client knows: the moderators, as the server announces them at login.
    /// </summary>
    public static class GameSettings {
        private static readonly List<string> _moderators = new List<string>();

        /// <summary>
        /// Names of the game's moderators (callers compare them ignoring case).
        /// </summary>
        public static IEnumerable<string> ModeratorList {
            get { return _moderators; }
        }

        internal static void SetModerators(IEnumerable<string> names) {
            _moderators.Clear();
            _moderators.AddRange(names);
        }
    }
}
