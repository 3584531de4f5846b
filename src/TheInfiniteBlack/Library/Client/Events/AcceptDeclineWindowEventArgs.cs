using System;
using TheInfiniteBlack.Library.Network;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// A yes/no question from the server. Accept or Decline sends the answer; only the first
    /// answer is sent.
    /// </summary>
    public class AcceptDeclineWindowEventArgs : EventArgs {
        private readonly int _questionId;
        private bool _answered;

        public AcceptDeclineWindowEventArgs(IGameState state, int questionId, string text) {
            State = state;
            _questionId = questionId;
            Text = text ?? string.Empty;
        }

        public IGameState State { get; private set; }

        public string Text { get; private set; }

        public void Accept() {
            Answer(true);
        }

        public void Decline() {
            Answer(false);
        }

        private void Answer(bool accept) {
            if (_answered) {
                return;
            }
            _answered = true;
            State.Net.Send(new Request(Protocol.Answer, _questionId, accept));
        }
    }
}
