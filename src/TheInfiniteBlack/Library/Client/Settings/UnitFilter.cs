/*
 * Decides whether an entity's combat events are shown, from its type and, for some kinds, its
 * relation to the player. Eight kinds have a RelationFilter, which the constructor creates. NPC,
 * StarPort, CapturePoint, Cargo and Asteroid are single flags that start false. SetAll sets both
 * groups to the same value.
 */
using TheInfiniteBlack.Library.Entities;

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

        /// <summary>
        /// Whether the entity's kind (and side) is shown; an unknown entity (null) is.
        /// </summary>
        internal bool Shows(Entity entity) {
            // This check comes first because the switch below reads entity.Type.
            if (entity == null) {
                return true;
            }
            // Unlike SortedUnitFilter, Npc and NpcPlayer share the NPC flag here. Every type
            // without a case, such as CargoEntity and both cargo crates, falls to the Cargo flag.
            switch (entity.Type) {
                case EntityType.Ship: return Ship.Shows(entity.Relation);
                case EntityType.Fighter: return Fighter.Shows(entity.Relation);
                case EntityType.Repairdrone: return RepairDrone.Shows(entity.Relation);
                case EntityType.Planet: return Planet.Shows(entity.Relation);
                case EntityType.Garrison: return Garrison.Shows(entity.Relation);
                case EntityType.Intradictor: return Intradictor.Shows(entity.Relation);
                case EntityType.DefensePlatform: return DefensePlatform.Shows(entity.Relation);
                case EntityType.Mine: return Mines.Shows(entity.Relation);
                // These kinds ignore relation, and the flag alone decides.
                case EntityType.StarPort: return StarPort;
                case EntityType.CapturePoint: return CapturePoint;
                case EntityType.Asteroid: return Asteroid;
                case EntityType.Npc:
                case EntityType.NpcPlayer: return NPC;
                default: return Cargo;
            }
        }

        /// <summary>
        /// Switches the eight RelationFilters through their own SetAll, then sets the five plain
        /// flags.
        /// </summary>
        internal void SetAll(bool value) {
            foreach (var filter in new[] { Ship, Fighter, RepairDrone, Planet, Garrison, Intradictor, DefensePlatform, Mines }) {
                filter.SetAll(value);
            }
            // Chained assignment gives all five flags the same value.
            NPC = StarPort = CapturePoint = Cargo = Asteroid = value;
        }
    }
}
