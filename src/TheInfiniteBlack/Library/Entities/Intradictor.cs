using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A player's intradictor, which keeps ships from leaving the sector.
    /// </summary>
    public class Intradictor : PlayerCombatEntity {
        public Intradictor(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.Intradictor; }
        }
    }
}
