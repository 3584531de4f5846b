/*
 * Decides which entities one list column shows and in what order. Each entity is mapped to one
 * SortedToggleFilter by its type, and for ships, fighters and repair drones also by its relation.
 * The column keeps the entities whose filter is on and sorts them by that filter's SortOrder. The
 * constructor creates all twenty-two filters and then calls Reset(false), so a new column is off
 * but shows every kind in the default order. Reset and All share one fixed listing of the filters,
 * and that listing sets the default order.
 */
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// One entity list column: on or off, and for each kind of entity (ships, fighters and repair
    /// drones by relation) whether it shows and where it sorts. The sort orders are 0..21, each once.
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
            // This must come after the filters are created, since Reset writes into each of them.
            Reset(false);
        }

        /// <summary>
        /// Whether the column is used at all; Apply does not read it.
        /// </summary>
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
        /// Every kind shown, in the order listed above.
        /// </summary>
        public void Reset(bool enabled) {
            Enabled = enabled;
            var order = 0;
            // Sort orders follow the array in All: ShipSelf gets 0, ShipFriend gets 1, and
            // Asteroid, the twenty-second, gets 21.
            foreach (var filter in All) {
                filter.Value = true;
                filter.SortOrder = order++;
            }
        }

        /// <summary>
        /// A new array is built from the current properties on each read, so it includes any
        /// filters a caller has replaced; its order is the default sort order that Reset assigns.
        /// </summary>
        private IEnumerable<SortedToggleFilter> All {
            get {
                return new[] {
                    ShipSelf, ShipFriend, ShipEnemy, ShipNeutral, FighterSelf, FighterFriend, FighterEnemy, FighterNeutral,
                    RepairDroneSelf, RepairDroneFriend, RepairDroneEnemy, RepairDroneNeutral, Planet, Garrison, Intradictor,
                    DefensePlatform, Mines, NPC, StarPort, CapturePoint, Cargo, Asteroid
                };
            }
        }

        /// <summary>
        /// The entities this column shows, by sort order (arrival order within one kind).
        /// </summary>
        public IEnumerable<Entity> Apply(IEnumerable<Entity> entities) {
            // Each entity is paired with its filter first, so Get runs once per entity. Entities
            // whose filter is null or switched off are dropped. OrderBy is a stable sort, so
            // entities with equal SortOrder keep their input order. For example, after Reset the
            // input friend ship A, self ship B, friend ship C comes out as B (order 0), then A and
            // C (both order 1). ToList runs the query at once, so later changes to the source do
            // not alter the result.
            return entities.Select(e => new { Entity = e, Filter = Get(e) })
                .Where(x => x.Filter != null && x.Filter.Value)
                .OrderBy(x => x.Filter.SortOrder)
                .Select(x => x.Entity)
                .ToList();
        }

        /// <summary>
        /// Three cargo types share the Cargo filter. NpcPlayer and any other type without a case
        /// get null, so Apply never shows them.
        /// </summary>
        private SortedToggleFilter Get(Entity entity) {
            switch (entity.Type) {
                case EntityType.Ship:
                    return ByRelation(entity.Relation, ShipSelf, ShipFriend, ShipEnemy, ShipNeutral);
                case EntityType.Fighter:
                    return ByRelation(entity.Relation, FighterSelf, FighterFriend, FighterEnemy, FighterNeutral);
                case EntityType.Repairdrone:
                    return ByRelation(entity.Relation, RepairDroneSelf, RepairDroneFriend, RepairDroneEnemy, RepairDroneNeutral);
                case EntityType.Planet:
                    return Planet;
                case EntityType.Garrison:
                    return Garrison;
                case EntityType.Intradictor:
                    return Intradictor;
                case EntityType.DefensePlatform:
                    return DefensePlatform;
                case EntityType.Mine:
                    return Mines;
                case EntityType.Npc:
                    return NPC;
                case EntityType.StarPort:
                    return StarPort;
                case EntityType.CapturePoint:
                    return CapturePoint;
                case EntityType.CargoEntity:
                case EntityType.CopperCargoCrate:
                case EntityType.GoldCargoCrate:
                    return Cargo;
                case EntityType.Asteroid:
                    return Asteroid;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Any relation other than Self, Friend or Enemy falls to the neutral filter.
        /// </summary>
        private static SortedToggleFilter ByRelation(RelationType relation, SortedToggleFilter self, SortedToggleFilter friend,
            SortedToggleFilter enemy, SortedToggleFilter neutral) {
            switch (relation) {
                case RelationType.Self:
                    return self;
                case RelationType.Friend:
                    return friend;
                case RelationType.Enemy:
                    return enemy;
                default:
                    return neutral;
            }
        }
    }
}
