using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A planet, owned by a player's corporation once colonised.
    /// </summary>
    public class Planet : PlayerCombatEntity {
        private PlanetClass _class;

        public Planet(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.Planet; }
        }

        public PlanetClass Class {
            get { return _class; }
        }

        internal void SetClass(PlanetClass planetClass) {
            _class = planetClass;
        }
    }
}
