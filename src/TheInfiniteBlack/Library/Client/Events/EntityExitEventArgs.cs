using System.Text;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// An entity left the own sector (it is no longer in State.Local), or was destroyed. Views
    /// show it by the entity's side.
    /// </summary>
    public class EntityExitEventArgs : GameEventArgs {
        public EntityExitEventArgs(IGameState state, Entity source, EntityExitType exitType) : base(state) {
            Source = source;
            ExitType = exitType;
        }

        public Entity Source { get; private set; }

        public EntityExitType ExitType { get; private set; }

        public override GameEventType EventType {
            get { return GameEventType.Departure; }
        }

        public override void AppendText(StringBuilder sb) {
            sb.Append(Source.Title).Append(ExitType == EntityExitType.Destroyed ? " was destroyed." : " left.");
        }

        public override bool IsVisible(GameEventsFilter filter) {
            return filter != null && filter.Misc.Departures.Shows(Source.Relation);
        }
    }
}
