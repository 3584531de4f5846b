/*
 * A floating cargo entity that stores either a resource type with its count, or a credits and
 * BlackDollars pair, each set through its own internal setter. Resource and Count are public,
 * while BlackDollars can be read only by subclasses such as CargoMoney. All fields keep their
 * default values until a setter runs.
 */
using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// Floating resources: a count of one resource type.
    /// </summary>
    public class CargoResource : CargoEntity {
        private ResourceType _resource;
        private int _count;
        private int _blackDollars;
        private int _credits;

        public CargoResource(IGameState state, int id) : base(state, id, EntityType.CargoEntity) {
        }

        public ResourceType Resource {
            get { return _resource; }
        }

        public int Count {
            get { return _count; }
        }

        internal void SetResource(ResourceType resource, int count) {
            _resource = resource;
            _count = count;
        }

        protected int BlackDollars {
            get { return _blackDollars; }
        }

        internal void SetMoney(int credits, int blackDollars) {
            _credits = credits;
            _blackDollars = blackDollars;
        }
    }
}
