using UnityEngine;
using System.Text;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity;

public class ChatEventListener : MonoBehaviour
{
    public UITextList chatOutput;
    public UITextList debugOutput;
    
    // Use this for initialization
    protected void Start()
    {
        Log.I(this, "Start", string.Empty);
    }

    // Update is called once per frame
    protected void Update()
    {

    }

    protected void OnEnable()
    {
        Log.I(this, "OnEnable", string.Empty);
        // Subscribing here and unsubscribing in OnDisable means a disabled listener receives no
        // chat events and never holds two subscriptions.
        TibProxy.Instance.onChatEvent += OnChatEvent;
    }

    protected void OnDisable()
    {
        Log.I(this, "OnDisable", string.Empty);
        TibProxy.Instance.onChatEvent -= OnChatEvent;
    }

    // Chat Event management
    public void OnChatEvent(object sender, ChatEventArgs e)
    {
        var outputString = new StringBuilder();
        e.AppendText(outputString);
        chatOutput.Add(ReFormatMarkup(outputString));
    }

    // Finish off our string for return
    protected static string ReFormatMarkup(StringBuilder message)
    {
        // The library's markup becomes NGUI's; "[-]" closes the last NGUI colour tag, so the
        // colour does not carry into later lines.
        Markup.GetNGUI(message);
        message.Append("[-]");
        return message.ToString();
    }
}
