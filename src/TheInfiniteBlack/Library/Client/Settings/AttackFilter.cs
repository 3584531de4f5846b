/*
 * Holds one RelationFilter per attack outcome, so a view can choose, outcome by outcome and by the
 * attacker's side, whether to show it. The constructor fills every property, so Get and SetAll
 * never meet a null unless a caller assigns one. Get maps an AttackEventType to its property, and
 * SetAll turns every outcome on or off through each RelationFilter's own SetAll.
 */
namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Which kinds of attack results a view shows, by the attacker's side.
    /// </summary>
    public class AttackFilter {
        public AttackFilter() {
            Miss = new RelationFilter();
            Graze = new RelationFilter();
            Hit = new RelationFilter();
            Critical = new RelationFilter();
            Splash = new RelationFilter();
            Repair = new RelationFilter();
            Stun = new RelationFilter();
            Collide = new RelationFilter();
            Deflect = new RelationFilter();
            Ram = new RelationFilter();
            Grapple = new RelationFilter();
            DeGrapple = new RelationFilter();
        }

        public RelationFilter Miss { get; set; }

        public RelationFilter Graze { get; set; }

        public RelationFilter Hit { get; set; }

        public RelationFilter Critical { get; set; }

        public RelationFilter Splash { get; set; }

        public RelationFilter Repair { get; set; }

        public RelationFilter Stun { get; set; }

        public RelationFilter Collide { get; set; }

        public RelationFilter Deflect { get; set; }

        public RelationFilter Ram { get; set; }

        public RelationFilter Grapple { get; set; }

        public RelationFilter DeGrapple { get; set; }

        /// <summary>
        /// The sides shown for this kind of attack.
        /// </summary>
        internal RelationFilter Get(AttackEventType type) {
            // Any value without its own case falls to the default and gets the DeGrapple filter.
            switch (type) {
                case AttackEventType.Miss: return Miss;
                case AttackEventType.Graze: return Graze;
                case AttackEventType.Hit: return Hit;
                case AttackEventType.Critical: return Critical;
                case AttackEventType.Splash: return Splash;
                case AttackEventType.Repair: return Repair;
                case AttackEventType.Stun: return Stun;
                case AttackEventType.Collide: return Collide;
                case AttackEventType.Deflect: return Deflect;
                case AttackEventType.Ram: return Ram;
                case AttackEventType.Grapple: return Grapple;
                default: return DeGrapple;
            }
        }

        internal void SetAll(bool value) {
            // The array is built from the current properties on each call, so if a caller has
            // replaced a filter, the replacement is the one that gets switched.
            foreach (var filter in new[] { Miss, Graze, Hit, Critical, Splash, Repair, Stun, Collide, Deflect, Ram, Grapple, DeGrapple }) {
                filter.SetAll(value);
            }
        }
    }
}
