using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A player's fighter, launched from a carrier.
    /// </summary>
    public class Fighter : PlayerCombatEntity {
        public Fighter(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.Fighter; }
        }
    }
}
