using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// An entity that belongs to a player.
    /// </summary>
    public abstract class PlayerCombatEntity : CombatEntity {
        protected ClientPlayer _player;

        protected PlayerCombatEntity(IGameState state, int id) : base(state, id) {
        }

        public ClientPlayer Player {
            get { return _player; }
        }
    }
}
