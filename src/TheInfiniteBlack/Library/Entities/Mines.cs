/*
 * A player combat entity whose Type is always Mine, so the filters handle it under their Mines
 * entries.
 */
using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A player's mine field.
    /// </summary>
    public class Mines : PlayerCombatEntity {
        public Mines(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.Mine; }
        }
    }
}
