using System.Text;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// A player the client knows: name, online flag, sector, corporation and rank. Setting
    /// Location moves the player between the sectors' player lists.
    /// </summary>
    public class ClientPlayer {
        private readonly IGameState _state;
        private string _name;
        private Sector _location;

        public ClientPlayer(IGameState state, int id) {
            _state = state;
            ID = id;
            _name = string.Empty;
            Rank = CorpRankType.Member;
        }

        public int ID { get; private set; }

        public string Name {
            get { return _name; }
        }

        public bool Online { get; set; }

        public Sector Location {
            get { return _location; }
            set {
                if (_location == value) {
                    return;
                }
                if (_location != null) {
                    _location.Remove(this);
                }
                _location = value;
                if (_location != null) {
                    _location.Add(this);
                }
            }
        }

        public ClientCorporation MyCorporation { get; internal set; }

        public ClientAlliance MyAlliance {
            get { return MyCorporation == null ? null : MyCorporation.Alliance; }
        }

        public CorpRankType Rank { get; internal set; }

        /// <summary>
        /// Moves when the player's name becomes known.
        /// </summary>
        public int LastChangeFlagID { get; internal set; }

        /// <summary>
        /// Self for the own player; Friend for members of the own corporation or alliance and for
        /// names on the friend list; otherwise Neutral.
        /// </summary>
        public RelationType Relation {
            get {
                var me = _state.MyPlayer;
                if (me == this) {
                    return RelationType.Self;
                }
                if (me != null && me.MyCorporation != null && me.MyCorporation == MyCorporation) {
                    return RelationType.Friend;
                }
                if (me != null && me.MyAlliance != null && me.MyAlliance == MyAlliance) {
                    return RelationType.Friend;
                }
                var settings = _state.MySettings;
                if (settings != null && settings.Social.IsFriend(_name)) {
                    return RelationType.Friend;
                }
                return RelationType.Neutral;
            }
        }

        /// <summary>
        /// Appends the name; with markup, coloured by relation.
        /// </summary>
        public void AppendName(StringBuilder sb, bool markup) {
            if (!markup) {
                sb.Append(_name);
                return;
            }
            Markup.AppendColored(sb, GetColor(Relation), _name);
        }

        protected internal void SetName(string name) {
            _name = name ?? string.Empty;
        }

        internal static string GetColor(RelationType relation) {
            switch (relation) {
                case RelationType.Self:
                    return "ffff80";
                case RelationType.Friend:
                    return "40ff40";
                case RelationType.Enemy:
                    return "ff4040";
                default:
                    return "ffffff";
            }
        }

        public override string ToString() {
            return _name;
        }
    }
}
