using System;
using System.Text;
using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// A game event for the chat tabs and the event log: it writes its own text (in library
    /// markup) and says whether a view's filter shows it.
    /// </summary>
    public abstract class GameEventArgs : EventArgs {
        protected GameEventArgs(IGameState state) {
            State = state;
        }

        public IGameState State { get; private set; }

        public abstract GameEventType EventType { get; }

        public abstract void AppendText(StringBuilder sb);

        public abstract bool IsVisible(GameEventsFilter filter);
    }
}
