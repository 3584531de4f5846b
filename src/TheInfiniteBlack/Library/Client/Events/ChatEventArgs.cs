/*
 * Wraps one received chat line as a game event. The constructor turns null strings into empty
 * ones, AppendText renders the line in its channel's colour with a name prefix, and IsVisible
 * defers to the chat filter for the line's channel.
 */
using System.Text;
using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// A chat line. Receiver is empty unless the chat is private.
    /// </summary>
    public class ChatEventArgs : GameEventArgs {
        public ChatEventArgs(IGameState state, string text, string receiver, string sender, ChatType type) : base(state) {
            Text = text ?? string.Empty;
            Receiver = receiver ?? string.Empty;
            Sender = sender ?? string.Empty;
            Type = type;
        }

        public string Text { get; private set; }

        public string Receiver { get; private set; }

        public string Sender { get; private set; }

        public ChatType Type { get; private set; }

        public override GameEventType EventType {
            get { return GameEventType.Chat; }
        }

        /// <summary>
        /// "sender: text" in the channel's colour; private chat the own player sent reads
        /// "To receiver: text"; lines without a sender are the text alone.
        /// </summary>
        public override void AppendText(StringBuilder sb) {
            // The colour opens before any prefix and closes after the text, so the name prefix is
            // coloured along with the text.
            sb.Append(Markup.Color(GetColor(Type)));
            var me = State == null ? null : State.MyPlayer;
            // The Receiver != me.Name check keeps a private line sent to oneself showing the
            // sender rather than "To" oneself. With no state or no own player, the line falls
            // through to the sender branch.
            if (Type == ChatType.Private && me != null && Sender == me.Name && Receiver != me.Name) {
                sb.Append("To ").Append(Receiver).Append(": ");
            }
            else if (Sender.Length > 0) {
                sb.Append(Sender).Append(": ");
            }
            sb.Append(Text).Append(Markup.EndColor);
        }

        public override bool IsVisible(GameEventsFilter filter) {
            // A null filter hides every chat line.
            return filter != null && filter.Chat.Shows(Type);
        }

        private static string GetColor(ChatType type) {
            switch (type) {
                case ChatType.Server: return "ffd040";
                case ChatType.Sector: return "80ff80";
                case ChatType.Corp: return "40c0ff";
                case ChatType.Alliance: return "ff80ff";
                case ChatType.Private: return "ff8040";
                case ChatType.Market: return "c0c080";
                case ChatType.Event: return "c0c0c0";
                case ChatType.Notice: return "ff4040";
                default: return "ffffff";
            }
        }
    }
}
