using System.Linq;
using System.Reflection;
using System.Text;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.Map;
using UnityEngine;

namespace Start {
    /// <summary>
    /// The map as text, since it is drawn as geometry: for the sectors around the ship, the layers
    /// each one shows, the player names on it and its countdown.
    /// </summary>
    public static class MapView {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        /// <summary>
        /// One line per sector within radius of the ship (1-based coordinates, as the game shows
        /// them); "" while the map is not shown.
        /// </summary>
        public static string Around(int radius = 1) {
            var map = SectorMap.Instance;
            var state = TibProxy.gameState;
            if (map == null || !map.isInitialized || state == null || state.MyLoc == null) {
                return "";
            }
            var here = state.MyLoc;
            var sb = new StringBuilder();
            sb.AppendLine($"map ({(map.riftSpace ? "rift" : "normal")} space) around {here.X + 1},{here.Y + 1}:");
            for (var y = here.Y - radius; y <= here.Y + radius; y++) {
                for (var x = here.X - radius; x <= here.X + radius; x++) {
                    var sector = Find(map, x, y);
                    if (sector == null) {
                        continue;
                    }
                    sb.Append($"  {x + 1},{y + 1}: {string.Join(" ", sector.visibleLayers)}");
                    var players = Text(sector, "_playerList");
                    if (!string.IsNullOrEmpty(players)) {
                        sb.Append(" | players: " + string.Join(", ", players.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries)));
                    }
                    var timer = Text(sector, "_countdownTimer");
                    if (!string.IsNullOrEmpty(timer)) {
                        sb.Append(" | timer: " + timer);
                    }
                    sb.AppendLine();
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// The map sector at zero-based x, y, from the section that holds it.
        /// </summary>
        public static MapSector Find(SectorMap map, int x, int y) {
            var section = map.mapRoot.GetComponentsInChildren<MapSection>(true)
                .FirstOrDefault(s => x >= s.mapStartX && x <= s.mapEndX && y >= s.mapStartY && y <= s.mapEndY);
            if (section == null) {
                return null;
            }
            var sectors = (System.Collections.Generic.List<MapSector>)typeof(MapSection).GetField("_sectors", Private).GetValue(section);
            return sectors.FirstOrDefault(s => s.x == x && s.y == y);
        }

        private static string Text(MapSector sector, string field) {
            var c = typeof(MapSector).GetField(field, Private).GetValue(sector) as Component;
            return c == null ? null : c.GetComponent<UILabel>().text;
        }
    }
}
