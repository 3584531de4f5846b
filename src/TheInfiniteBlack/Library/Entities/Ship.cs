/*
 * Holds a player's ship as the server reports it. Three internal setters each replace one group of
 * fields and then call Changed, so every update goes through Changed once per group. The groups
 * are owner, class and level; experience, PvP flag and used equip points; and the five cargo
 * amounts. ResourceCapacity and MaxEP are worked out on each read from the current class and
 * level, not stored.
 */
using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A player's ship: its class, level, experience, cargo and equip points.
    /// </summary>
    public partial class Ship : PlayerCombatEntity {
        private ShipClass _class;
        private bool _pvpFlag;
        private int _xp;
        /// <summary>
        /// Kept as a float, but MaxEP counts only its whole part.
        /// </summary>
        private float _level;
        private int _metals;
        private int _organics;
        private int _gas;
        private int _radioactives;
        private int _darkMatter;
        private int _usedEP;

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

        public int XP {
            get { return _xp; }
        }

        public bool PvPFlag {
            get { return _pvpFlag; }
        }

        public int Metals {
            get { return _metals; }
        }

        public int Organics {
            get { return _organics; }
        }

        public int Gas {
            get { return _gas; }
        }

        public int Radioactives {
            get { return _radioactives; }
        }

        public int DarkMatter {
            get { return _darkMatter; }
        }

        /// <summary>
        /// How many resources the ship holds in all.
        /// </summary>
        public int ResourceCapacity {
            // Read from the class each time, so it follows any class change made through Set.
            get { return _class.ResourceCapacity(); }
        }

        /// <summary>
        /// The class's base equip points plus one per whole level.
        /// </summary>
        public int MaxEP {
            // The cast truncates toward zero: a level of 4.7 adds 4, so with a class base of 10,
            // MaxEP is 14.
            get { return _class.BaseEquipPoints() + (int)_level; }
        }

        public int UsedEP {
            get { return _usedEP; }
        }

        /// <summary>
        /// Applies the ship's data from the server.
        /// </summary>
        internal void Set(ClientPlayer player, ShipClass shipClass, float level) {
            // _player is a field of the base class; it is set here together with the class and
            // level, before Changed runs.
            _player = player;
            _class = shipClass;
            _level = level;
            Changed();
        }

        internal void SetDetails(int xp, bool pvpFlag, int usedEP) {
            _xp = xp;
            _pvpFlag = pvpFlag;
            _usedEP = usedEP;
            Changed();
        }

        internal void SetCargo(int metals, int organics, int gas, int radioactives, int darkMatter) {
            _metals = metals;
            _organics = organics;
            _gas = gas;
            _radioactives = radioactives;
            _darkMatter = darkMatter;
            Changed();
        }
    }
}
