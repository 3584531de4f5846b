using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A combat entity that belongs to a player; its title is the owner's name and its relation
    /// the owner's.
    /// </summary>
    public abstract class PlayerCombatEntity : CombatEntity {
        protected ClientPlayer _player;

        protected PlayerCombatEntity(IGameState state, int id) : base(state, id) {
        }

        public ClientPlayer Player {
            get { return _player; }
        }

        public override string Title {
            get { return _player != null ? _player.Name : base.Title; }
        }

        /// <summary>
        /// The owner's relation; Enemy when the server marks the entity hostile.
        /// </summary>
        public override RelationType Relation {
            get { return _player == null || base.Relation == RelationType.Enemy ? base.Relation : _player.Relation; }
        }

        internal void SetPlayer(ClientPlayer player) {
            _player = player;
        }
    }
}
