using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// An asteroid in the sector, of one material and grade.
    /// </summary>
    public class Asteroid : Entity {
        private AsteroidClass _class;

        public Asteroid(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.Asteroid; }
        }

        public AsteroidClass Class {
            get { return _class; }
        }

        internal void SetClass(AsteroidClass asteroidClass) {
            _class = asteroidClass;
        }
    }
}
