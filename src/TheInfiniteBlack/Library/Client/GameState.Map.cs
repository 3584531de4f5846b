using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The map's sectors, the jump wait and the course and harvest status lines.
    /// </summary>
    public partial class GameState {
        private readonly Cooldown _earthJumpTime = new Cooldown();

        public Cooldown EarthJumpTime {
            get { return _earthJumpTime; }
        }

        /// <summary>
        /// "Course" (or "Course paused") while a course is set, else "".
        /// </summary>
        public string CourseStatusHeader {
            get { return _course.Count == 0 ? string.Empty : _course.Paused ? "Course paused" : "Course"; }
        }

        /// <summary>
        /// The destination and the moves left, e.g. "Sector 12,34 (3 moves)".
        /// </summary>
        public string CourseStatus {
            get { return _course.Count == 0 ? string.Empty : string.Format("{0} ({1} move{2})", _course.Destination, _course.Count, _course.Count == 1 ? "" : "s"); }
        }

        /// <summary>
        /// No harvesting yet: the line stays hidden.
        /// </summary>
        public string HarvestStatus {
            get { return string.Empty; }
        }

        public void ShowAlert(string text) {
            _ui.Show(new PopupWindowEventArgs(this, text, true));
        }

        private void ApplySector(Command c) {
            var sector = GetSector(c, 0);
            sector.Set(ParseEnum<SectorClass>(c.GetString(3)), ParseEnum<SectorStatus>(c.GetString(4)), c.GetInt(5),
                ParseEnum<AsteroidClass>(c.GetString(6)), c.GetBool(7));
            sector.Corporation = GetCorporation(c.GetString(8));
            sector.Alliance = GetAlliance(c.GetString(9));
        }
    }
}
