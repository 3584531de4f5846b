/*
 * Holds the display switches for other game events: four RelationFilters that split by side, plus
 * plain on and off flags for status messages, auctions and debug output. The constructor creates
 * only the four RelationFilters, so the bool flags start false. SetAll switches all of them
 * together.
 */
namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Which other game events a view shows.
    /// </summary>
    public class MiscFilter {
        public MiscFilter() {
            Arrivals = new RelationFilter();
            Departures = new RelationFilter();
            Gains = new RelationFilter();
            NonCombat = new RelationFilter();
        }

        public RelationFilter Arrivals { get; set; }

        public RelationFilter Departures { get; set; }

        public RelationFilter Gains { get; set; }

        public RelationFilter NonCombat { get; set; }

        /// <summary>
        /// Friends coming online or going offline.
        /// </summary>
        public bool FriendOnlineStatus { get; set; }

        public bool CourseStatus { get; set; }

        public bool MovementStatus { get; set; }

        public bool LocationStatus { get; set; }

        public bool FollowStatus { get; set; }

        public bool AttackStatus { get; set; }

        public bool PvPStatus { get; set; }

        public bool MyAuctions { get; set; }

        public bool AllAuctions { get; set; }

        public bool Debug { get; set; }

        /// <summary>
        /// All on or off; Debug is always left off.
        /// </summary>
        internal void SetAll(bool value) {
            foreach (var filter in new[] { Arrivals, Departures, Gains, NonCombat }) {
                filter.SetAll(value);
            }
            // Chained assignment gives each named flag the same value.
            FriendOnlineStatus = CourseStatus = MovementStatus = LocationStatus = FollowStatus = value;
            AttackStatus = PvPStatus = MyAuctions = AllAuctions = value;
            // This runs after the flags above, so even SetAll(true) ends with Debug false.
            Debug = false;
        }
    }
}
