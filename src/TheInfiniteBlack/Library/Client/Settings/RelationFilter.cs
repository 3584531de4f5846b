namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Which sides of an event a view shows: the own player, friends, enemies and neutrals.
    /// </summary>
    public class RelationFilter {
        public bool Self { get; set; }

        public bool Friend { get; set; }

        public bool Enemy { get; set; }

        public bool Neutral { get; set; }

        internal void SetAll(bool value) {
            Self = Friend = Enemy = Neutral = value;
        }
    }
}
