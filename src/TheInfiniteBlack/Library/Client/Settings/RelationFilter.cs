namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Which sides of an event a view shows: the own player, friends, enemies and neutrals.
    /// </summary>
    public class RelationFilter {
        public bool Self { get; set; }

        public bool Friend { get; set; }

        public bool Enemy { get; set; }

        public bool Neutral { get; set; }

        /// <summary>
        /// Whether the side is shown.
        /// </summary>
        internal bool Shows(RelationType relation) {
            switch (relation) {
                case RelationType.Self: return Self;
                case RelationType.Friend: return Friend;
                case RelationType.Enemy: return Enemy;
                default: return Neutral;
            }
        }

        internal void SetAll(bool value) {
            Self = Friend = Enemy = Neutral = value;
        }
    }
}
