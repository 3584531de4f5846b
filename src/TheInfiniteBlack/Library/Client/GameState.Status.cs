namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The floating status lines of attacking, following and harvesting; "" hides a line.
    /// </summary>
    public partial class GameState {
        /// <summary>
        /// No attacks yet: the line stays hidden.
        /// </summary>
        public string AttackStatusHeader {
            get { return string.Empty; }
        }

        public string AttackStatus {
            get { return string.Empty; }
        }

        public string FollowStatusHeader {
            get { return _myFollowTarget == null ? string.Empty : "Following"; }
        }

        public string FollowStatus {
            get { return string.Empty; }
        }

        /// <summary>
        /// No harvesting yet: the line stays hidden.
        /// </summary>
        public string HarvestStatus {
            get { return string.Empty; }
        }
    }
}
