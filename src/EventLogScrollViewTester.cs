/*
 * A test helper whose context-menu command builds a chat event from the inspector fields and
 * appends it as a cell to the event log scroll view.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class EventLogScrollViewTester : MonoBehaviour
{
    public EventLogScrollView scrollView;
    public Transform prefEventLogEntry;
    public string sender;
    public string receiver;
    public string chatLine1;
    public string chatLine2;
    public ChatType chatTypeToAdd;

    public int messageCount;

    [ContextMenu("Add Chat Event")]
    public void OnAddChatEvent()
    {
        // The second line, if set, is joined to the first with a newline.
        var chatLine = string.IsNullOrEmpty(chatLine2) ? chatLine1 : string.Format("{0}\n{1}", chatLine1, chatLine2);
        // The counter numbers each message, so the fourth one added reads "3: " followed by its
        // text.
        var evt = new ChatEventArgs(TibProxy.gameState, string.Format("{0}: {1}", messageCount, chatLine), receiver, sender, chatTypeToAdd);
        scrollView.AddCell(new EventLogCellInfo(prefEventLogEntry, evt, Mathf.RoundToInt(scrollView.panel.width)));
        messageCount++;
        // After each add the type reverts to Galaxy, so any other type must be picked again in the
        // inspector.
        chatTypeToAdd = ChatType.Galaxy;
    }
}
