/*
 * A player combat entity whose Type is always Repairdrone, so the filters handle it under their
 * RepairDrone entries by relation.
 */
using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A player's repair drone.
    /// </summary>
    public class RepairDrone : PlayerCombatEntity {
        public RepairDrone(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.Repairdrone; }
        }
    }
}
