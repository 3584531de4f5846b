namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Which units' combat events a view shows, by unit kind (and side, where units have one).
    /// </summary>
    public class UnitFilter {
        public UnitFilter() {
            Ship = new RelationFilter();
            Fighter = new RelationFilter();
            RepairDrone = new RelationFilter();
            Planet = new RelationFilter();
            Garrison = new RelationFilter();
            Intradictor = new RelationFilter();
            DefensePlatform = new RelationFilter();
            Mines = new RelationFilter();
        }

        public RelationFilter Ship { get; set; }

        public RelationFilter Fighter { get; set; }

        public RelationFilter RepairDrone { get; set; }

        public RelationFilter Planet { get; set; }

        public RelationFilter Garrison { get; set; }

        public RelationFilter Intradictor { get; set; }

        public RelationFilter DefensePlatform { get; set; }

        public RelationFilter Mines { get; set; }

        public bool NPC { get; set; }

        public bool StarPort { get; set; }

        public bool CapturePoint { get; set; }

        public bool Cargo { get; set; }

        public bool Asteroid { get; set; }

        internal void SetAll(bool value) {
            foreach (var r in new[] { Ship, Fighter, RepairDrone, Planet, Garrison, Intradictor, DefensePlatform, Mines }) {
                r.SetAll(value);
            }
            NPC = StarPort = CapturePoint = Cargo = Asteroid = value;
        }
    }
}
