using System.Collections.Generic;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The entities in the own player's sector.
    /// </summary>
    public class LocalEntities {
        private readonly IGameState _state;
        private List<Entity> _values = new List<Entity>();

        public LocalEntities(IGameState state) {
            _state = state;
        }

        public IEnumerable<Entity> Values {
            get { return _values; }
        }

        /// <summary>
        /// The starport in this sector, or null.
        /// </summary>
        public StarPort StarPort {
            get {
                foreach (var entity in _values) {
                    var port = entity as StarPort;
                    if (port != null) {
                        return port;
                    }
                }
                return null;
            }
        }

        protected internal void Add(Entity entity) {
            if (!_values.Contains(entity)) {
                _values.Add(entity);
            }
        }
    }
}
