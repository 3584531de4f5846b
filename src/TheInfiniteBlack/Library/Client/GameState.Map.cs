using System.Globalization;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The map's sectors, the jump wait and the course and harvest status lines.
    /// </summary>
    public partial class GameState {
        private readonly Cooldown _earthJumpTime = new Cooldown();
        private readonly Cooldown _harvestCooldown = new Cooldown();
        private Asteroid _myHarvestTarget;
        private string _harvestStatus = string.Empty;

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
        /// What the own ship harvests, e.g. "Harvesting Metals (15 per load)"; "" when it harvests nothing.
        /// </summary>
        public string HarvestStatus {
            get { return _myHarvestTarget == null ? string.Empty : _harvestStatus; }
        }

        public Asteroid MyHarvestTarget {
            get { return _myHarvestTarget; }
        }

        public Cooldown HarvestCooldown {
            get { return _harvestCooldown; }
        }

        public void ShowAlert(string text) {
            _ui.Show(new PopupWindowEventArgs(this, text, true));
        }

        private void ApplyHarvest(Command c) {
            _myHarvestTarget = _local.Get(c.GetInt(0)) as Asteroid;
            _harvestStatus = string.Format(CultureInfo.InvariantCulture, "Harvesting {0} ({1} per load)", c.GetString(1), c.GetInt(2));
            _harvestCooldown.Set(c.GetInt(3));
        }

        private void ApplySector(Command c) {
            var sector = GetSector(c, 0);
            sector.Set(ParseEnum<SectorClass>(c.GetString(3)), ParseEnum<SectorStatus>(c.GetString(4)), c.GetInt(5),
                ParseEnum<AsteroidClass>(c.GetString(6)), c.GetBool(7));
            sector.Corporation = GetCorporation(c.GetString(8));
            sector.Alliance = GetAlliance(c.GetString(9));
            if (sector.Alliance != null && c.GetBool(10)) {
                sector.Alliance.Location = sector;
            }
        }
    }
}
