using System.Collections.Generic;

namespace TheInfiniteBlack.Library {
    /// <summary>
    /// Game-wide settings the client knows. The protocol does not announce moderators yet, so the
    /// moderator list is empty.
    /// </summary>
    public static class GameSettings {
        private static readonly List<string> _moderators = new List<string>();

        /// <summary>
        /// Names of the game's moderators (callers compare them ignoring case).
        /// </summary>
        public static IEnumerable<string> ModeratorList {
            get { return _moderators; }
        }
    }
}
