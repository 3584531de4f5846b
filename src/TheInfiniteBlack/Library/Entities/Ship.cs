using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A player's ship: its class, level and cargo.
    /// </summary>
    public class Ship : PlayerCombatEntity {
        private ShipClass _class;
        private bool _pvpFlag;
        private int _xp;
        private float _level;

        public Ship(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.Ship; }
        }

        public ShipClass Class {
            get { return _class; }
        }

        public float Level {
            get { return _level; }
        }

        public int Metals { get; internal set; }

        public int Organics { get; internal set; }

        public int Gas { get; internal set; }

        public int Radioactives { get; internal set; }

        public int DarkMatter { get; internal set; }

        /// <summary>
        /// Applies the ship's data from the server.
        /// </summary>
        internal void Set(ClientPlayer player, ShipClass shipClass, float level) {
            _player = player;
            _class = shipClass;
            _level = level;
        }
    }
}
