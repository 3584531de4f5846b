using System.Text;
using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// A line of news about the own game: a gain, the location, a change of the course, follow or
    /// attack status line, or an auction's bid or end. Views show it by its kind; gains and
    /// auctions by side too (Self for the own player's).
    /// </summary>
    public class StatusEventArgs : GameEventArgs {
        private readonly GameEventType _type;

        public StatusEventArgs(IGameState state, GameEventType type, RelationType relation, string text) : base(state) {
            _type = type;
            Relation = relation;
            Text = text;
        }

        public RelationType Relation { get; private set; }

        public string Text { get; private set; }

        public override GameEventType EventType {
            get { return _type; }
        }

        public override void AppendText(StringBuilder sb) {
            sb.Append(Text);
        }

        public override bool IsVisible(GameEventsFilter filter) {
            if (filter == null) {
                return false;
            }
            switch (_type) {
                case GameEventType.Gain: return filter.Misc.Gains.Shows(Relation);
                case GameEventType.Location: return filter.Misc.LocationStatus;
                case GameEventType.Course: return filter.Misc.CourseStatus;
                case GameEventType.Follow: return filter.Misc.FollowStatus;
                case GameEventType.Attack: return filter.Misc.AttackStatus;
                default: return Relation == RelationType.Self ? filter.Misc.MyAuctions : filter.Misc.AllAuctions;
            }
        }
    }
}
