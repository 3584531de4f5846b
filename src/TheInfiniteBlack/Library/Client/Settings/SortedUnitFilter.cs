using System.Collections.Generic;

namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// One entity-list column: whether it is shown, and per unit type (and side) whether and in
    /// which order it lists it. The sort orders of a column are always 0..21, each once.
    /// </summary>
    public class SortedUnitFilter {
        public SortedUnitFilter() {
            ShipSelf = new SortedToggleFilter();
            ShipFriend = new SortedToggleFilter();
            ShipEnemy = new SortedToggleFilter();
            ShipNeutral = new SortedToggleFilter();
            FighterSelf = new SortedToggleFilter();
            FighterFriend = new SortedToggleFilter();
            FighterEnemy = new SortedToggleFilter();
            FighterNeutral = new SortedToggleFilter();
            RepairDroneSelf = new SortedToggleFilter();
            RepairDroneFriend = new SortedToggleFilter();
            RepairDroneEnemy = new SortedToggleFilter();
            RepairDroneNeutral = new SortedToggleFilter();
            Planet = new SortedToggleFilter();
            Garrison = new SortedToggleFilter();
            Intradictor = new SortedToggleFilter();
            DefensePlatform = new SortedToggleFilter();
            Mines = new SortedToggleFilter();
            NPC = new SortedToggleFilter();
            StarPort = new SortedToggleFilter();
            CapturePoint = new SortedToggleFilter();
            Cargo = new SortedToggleFilter();
            Asteroid = new SortedToggleFilter();
        }

        public bool Enabled { get; set; }

        public SortedToggleFilter ShipSelf { get; set; }
        public SortedToggleFilter ShipFriend { get; set; }
        public SortedToggleFilter ShipEnemy { get; set; }
        public SortedToggleFilter ShipNeutral { get; set; }
        public SortedToggleFilter FighterSelf { get; set; }
        public SortedToggleFilter FighterFriend { get; set; }
        public SortedToggleFilter FighterEnemy { get; set; }
        public SortedToggleFilter FighterNeutral { get; set; }
        public SortedToggleFilter RepairDroneSelf { get; set; }
        public SortedToggleFilter RepairDroneFriend { get; set; }
        public SortedToggleFilter RepairDroneEnemy { get; set; }
        public SortedToggleFilter RepairDroneNeutral { get; set; }
        public SortedToggleFilter Planet { get; set; }
        public SortedToggleFilter Garrison { get; set; }
        public SortedToggleFilter Intradictor { get; set; }
        public SortedToggleFilter DefensePlatform { get; set; }
        public SortedToggleFilter Mines { get; set; }
        public SortedToggleFilter NPC { get; set; }
        public SortedToggleFilter StarPort { get; set; }
        public SortedToggleFilter CapturePoint { get; set; }
        public SortedToggleFilter Cargo { get; set; }
        public SortedToggleFilter Asteroid { get; set; }

        /// <summary>
        /// The 22 entries in their default order.
        /// </summary>
        internal IEnumerable<SortedToggleFilter> All() {
            return new[] {
                ShipSelf, ShipFriend, ShipEnemy, ShipNeutral, FighterSelf, FighterFriend, FighterEnemy, FighterNeutral,
                RepairDroneSelf, RepairDroneFriend, RepairDroneEnemy, RepairDroneNeutral, Planet, Garrison, Intradictor,
                DefensePlatform, Mines, NPC, StarPort, CapturePoint, Cargo, Asteroid,
            };
        }

        /// <summary>
        /// Shown or not; every type listed, in the default order.
        /// </summary>
        internal void Reset(bool enabled) {
            Enabled = enabled;
            var order = 0;
            foreach (var filter in All()) {
                filter.Value = true;
                filter.SortOrder = order++;
            }
        }
    }
}
