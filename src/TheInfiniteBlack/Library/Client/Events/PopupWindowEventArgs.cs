using System;

namespace TheInfiniteBlack.Library.Client.Events {
    /// <summary>
    /// A message to show in a popup window. State may be null (messages before any game).
    /// </summary>
    public class PopupWindowEventArgs : EventArgs {
        public PopupWindowEventArgs(IGameState state, string text, bool canClose) {
            Text = text ?? string.Empty;
            CanClose = canClose;
        }

        public string Text { get; private set; }

        public bool CanClose { get; private set; }
    }
}
