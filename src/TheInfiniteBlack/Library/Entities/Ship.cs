using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A player's ship: its class and level.
    /// </summary>
    public partial class Ship : PlayerCombatEntity {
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
