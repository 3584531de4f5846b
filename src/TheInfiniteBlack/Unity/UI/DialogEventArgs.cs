/*
 * Event data naming the dialog involved and whether it opened or closed; DialogManager raises it
 * from its show and close paths.
 */
using System;

namespace TheInfiniteBlack.Unity.UI
{
    public class DialogEventArgs : EventArgs
    {
        public enum DialogEventType
        {
            Open,
            Close
        }

        public DialogEventType type { get; protected set; }
        public DialogBase dialog { get; protected set; }

        public DialogEventArgs(DialogBase d, DialogEventType t)
        {
            dialog = d;
            type = t;
        }
    }
}
