using System.Collections.Generic;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Items;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A player's ship: its class and level.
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

        public List<EquipmentItem> Inventory { get; } = new List<EquipmentItem>();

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
