using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Network;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Library.Client {
    public partial class GameState {
        /// <summary>
        /// A question from the server. A trade offer or an invitation that the social settings
        /// reject is declined without showing it.
        /// </summary>
        private void ApplyQuestion(Command c) {
            var e = new AcceptDeclineWindowEventArgs(this, c.GetInt(0), c.GetString(1));
            var kind = c.Args.Length > 2 ? c.GetString(2) : string.Empty;
            var social = _mySettings == null ? null : _mySettings.Social;
            if (social != null && ((kind == Protocol.TradeQuestion && social.RejectTrades) || (kind == Protocol.InviteQuestion && social.RejectInvites))) {
                Log.I(this, "ApplyQuestion", "Declined: " + e.Text);
                e.Decline();
                return;
            }
            _ui.Show(e);
        }
    }
}
