using System.Collections.Generic;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// Every player the client knows, by player id.
    /// </summary>
    public class PlayerCollection {
        private readonly IGameState _state;
        private Dictionary<int, ClientPlayer> _values = new Dictionary<int, ClientPlayer>();

        public PlayerCollection(IGameState state) {
            _state = state;
        }

        public IEnumerable<ClientPlayer> Values {
            get { return _values.Values; }
        }

        /// <summary>
        /// The player with this id, created when unknown.
        /// </summary>
        internal ClientPlayer GetOrAdd(int id) {
            ClientPlayer player;
            if (!_values.TryGetValue(id, out player)) {
                player = new ClientPlayer(_state, id);
                _values.Add(id, player);
            }
            return player;
        }
    }
}
