/*
 * Carries a player's change of online status as a game event of the Misc kind. Its text is the
 * player's name and whether they are now online or offline. It is visible only when the filter
 * asks for friends' online status and the account's social settings name that player as a friend.
 */
using System.Text;
using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// A player came online or went offline. Views show it for friends when their filter asks for
    /// friends' online status.
    /// </summary>
    public class PlayerOnlineStatusChangedEventArgs : GameEventArgs {
        public PlayerOnlineStatusChangedEventArgs(IGameState state, ClientPlayer source, bool isOnline) : base(state) {
            Source = source;
            IsOnline = isOnline;
        }

        public ClientPlayer Source { get; private set; }

        public bool IsOnline { get; private set; }

        public override GameEventType EventType {
            get { return GameEventType.Misc; }
        }

        public override void AppendText(StringBuilder sb) {
            Source.AppendName(sb, true);
            sb.Append(IsOnline ? " is now online." : " is now offline.");
        }

        public override bool IsVisible(GameEventsFilter filter) {
            // MySettings is null before login, so a missing state or missing settings hides the
            // event instead of failing.
            var settings = State == null ? null : State.MySettings;
            return filter != null && filter.Misc.FriendOnlineStatus && settings != null && settings.Social.IsFriend(Source.Name);
        }
    }
}
