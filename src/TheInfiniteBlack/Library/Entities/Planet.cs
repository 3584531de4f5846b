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

        public bool IsEarth {
            get { return _class == PlanetClass.Earth; }
        }

        /// <summary>
        /// Terraforming progress to the next class, 0 to 1.
        /// </summary>
        public float Progress { get; private set; }

        internal void SetClass(PlanetClass planetClass) {
            _class = planetClass;
        }

        internal void SetProgress(float progress) {
            Progress = progress;
            Changed();
        }
    }
}
