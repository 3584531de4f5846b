/*
 * A player combat entity whose Type is always DefensePlatform, so the list and combat filters
 * handle it under their DefensePlatform entries.
 */
using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A player's defense platform.
    /// </summary>
    public class DefensePlatform : PlayerCombatEntity {
        public DefensePlatform(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.DefensePlatform; }
        }
    }
}
