using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// Something in a sector, identified by its entity id.
    /// </summary>
    public abstract class Entity {
        protected Entity(IGameState state, int id) {
            State = state;
            ID = id;
        }

        public int ID { get; private set; }

        public abstract EntityType Type { get; }

        protected IGameState State { get; private set; }
    }
}
