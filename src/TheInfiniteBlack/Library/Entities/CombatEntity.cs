using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// An entity with a hull that can be damaged and repaired.
    /// </summary>
    public abstract class CombatEntity : Entity {
        protected CombatEntity(IGameState state, int id) : base(state, id) {
        }

        public int Hull { get; internal set; }

        public int MaxHull { get; internal set; }
    }
}
