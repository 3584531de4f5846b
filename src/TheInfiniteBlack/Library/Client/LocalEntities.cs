using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The entities in the own player's sector. Each column lists them as its entity list filter
    /// says (empty before login).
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

        public Planet Planet {
            get { return _values.OfType<Planet>().FirstOrDefault(); }
        }

        public Garrison Garrison {
            get { return _values.OfType<Garrison>().FirstOrDefault(); }
        }

        public IEnumerable<Entity> ColumnA {
            get { return Column(s => s.ColumnA); }
        }

        public IEnumerable<Entity> ColumnB {
            get { return Column(s => s.ColumnB); }
        }

        public IEnumerable<Entity> ColumnC {
            get { return Column(s => s.ColumnC); }
        }

        public IEnumerable<Entity> ColumnD {
            get { return Column(s => s.ColumnD); }
        }

        /// <summary>
        /// The entity with this id, or null.
        /// </summary>
        public Entity Get(int id) {
            return _values.FirstOrDefault(e => e.ID == id);
        }

        private IEnumerable<Entity> Column(System.Func<EntityListSettings, SortedUnitFilter> column) {
            var settings = _state.MySettings;
            return settings == null ? Enumerable.Empty<Entity>() : column(settings.EntityList).Apply(_values);
        }

        protected internal void Remove(Entity entity) {
            _values.Remove(entity);
        }

        protected internal void Remove(Entity entity, EntityExitType type, Direction direction) {
            Remove(entity);
        }

        /// <summary>
        /// The sector's entities are these.
        /// </summary>
        protected internal void Set(List<Entity> values) {
            _values = new List<Entity>(values);
        }

        /// <summary>
        /// Forgets every entity but the own ship (the sector changed).
        /// </summary>
        protected internal void Clear() {
            _values.RemoveAll(e => e != _state.MyShip);
        }

        protected internal void Add(Entity entity) {
            if (!_values.Contains(entity)) {
                _values.Add(entity);
            }
        }
    }
}
