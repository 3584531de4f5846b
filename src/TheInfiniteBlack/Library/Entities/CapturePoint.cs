using TheInfiniteBlack.Library.Client;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A capture point, held by whoever holds the sector.
    /// </summary>
    public class CapturePoint : CombatEntity {
        public CapturePoint(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.CapturePoint; }
        }
    }
}
