using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A corporation's garrison, which holds its sector.
    /// </summary>
    public class Garrison : PlayerCombatEntity {
        public Garrison(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.Garrison; }
        }
    }
}
