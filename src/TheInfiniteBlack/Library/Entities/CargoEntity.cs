using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// Cargo floating in the sector: an item, or (derived) resources or money. The crate kinds
    /// share this class.
    /// </summary>
    public class CargoEntity : Entity {
        private readonly EntityType _type;

        public CargoEntity(IGameState state, int id, EntityType type) : base(state, id) {
            _type = type;
        }

        public override EntityType Type {
            get { return _type; }
        }
    }
}
