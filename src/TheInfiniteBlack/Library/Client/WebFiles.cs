using System;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// Addresses of the game's web pages.
    /// </summary>
    public static class WebFiles {
        public const string LeaderboardUrl = "http://www.game.example/Community/Leaderboards/";

        /// <summary>
        /// The leaderboard page of a known player on a server.
        /// </summary>
        public static string GetPlayerLeaderboardUrl(ClientPlayer player, sbyte serverId) {
            return GetPlayerLeaderboardUrl(player == null ? null : player.Name, serverId);
        }

        /// <summary>
        /// The leaderboard page of a player on a server. Names starting with "-" are special chat
        /// channels, not players, and get the leaderboard front page.
        /// </summary>
        public static string GetPlayerLeaderboardUrl(string name, sbyte serverId) {
            if (string.IsNullOrEmpty(name) || name.StartsWith("-")) {
                return LeaderboardUrl;
            }
            return string.Format("{0}?server={1}&player={2}", LeaderboardUrl, serverId, Uri.EscapeDataString(name));
        }
    }
}
