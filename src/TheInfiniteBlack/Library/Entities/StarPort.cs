using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A starport, where ships trade and repair.
    /// </summary>
    public class StarPort : Entity {
        public StarPort(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.StarPort; }
        }
    }
}
