using System.Text;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// An entity came into the own sector (it is in State.Local). Views show it by the entity's
    /// side.
    /// </summary>
    public class EntityArriveEventArgs : GameEventArgs {
        public EntityArriveEventArgs(IGameState state, Entity source) : base(state) {
            Source = source;
        }

        public Entity Source { get; private set; }

        public override GameEventType EventType {
            get { return GameEventType.Arrival; }
        }

        public override void AppendText(StringBuilder sb) {
            sb.Append(Source.Title).Append(" arrived.");
        }

        public override bool IsVisible(GameEventsFilter filter) {
            return filter != null && filter.Misc.Arrivals.Shows(Source.Relation);
        }
    }
}
