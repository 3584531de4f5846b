/*
 * Routes private chat events into per-conversation channels and wires their tabs to the chat
 * dialog. Each event is keyed by a name starting with "-" on either side, or else by the other
 * player in the conversation. A channel and its tab info are created on first use, and the event
 * is appended as a paragraph. Clicking a tab switches the dialog to that channel, or starts
 * message input if it is already shown. Closing a tab removes it and falls back to universe chat
 * if that channel was showing.
 */
using System;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Client.Settings;
using UnityEngine;

public class PrivateChatChannelManager : MonoBehaviour
{
	public ChatDialog chatDialog;
	public PrivateChatChannelScrollView view;
	public UIScrollView chatEntryView;
	public Transform prefParagraph;
	public Transform prefPrivateChannelTab;

	readonly PrivateChatChannelCellInfoCollection data = new PrivateChatChannelCellInfoCollection();

	public void ProcessPrivateChatEvent(ChatEventArgs e)
	{
		if (e.State.MyPlayer == null)
			return;

		string channelKey;
		// Names starting with "-" take priority, and the sender is checked first. A sender of "-x"
		// gives the key "-x" whatever the receiver is.
		if (e.Sender.StartsWith("-") || e.Receiver.StartsWith("-"))
		{
			channelKey = e.Sender.StartsWith("-") ? e.Sender : e.Receiver;
		}
		else
		{
			// This is a legit private message.
			// Determine the player to whom the message is related.
			channelKey = e.Receiver.Equals(e.State.MyPlayer.Name)
				? e.Sender 
				: e.Receiver;
		}

		// An empty key produces no channel and the event is dropped.
		if (string.IsNullOrEmpty(channelKey))
		{
			return;
		}

		PrivateChatChannelCellInfo channelCellInfo;
		if (!data.TryGetChannel(channelKey, out channelCellInfo))
		{
			var privateChannel = new ChatChannel(ChatType.Private, channelKey, 0, prefParagraph, null, chatEntryView);
			channelCellInfo = new PrivateChatChannelCellInfo(prefPrivateChannelTab, privateChannel)
			{
				onCloseClickedAction = OnPrivateChannelCloseClicked,
				onCellClickedAction = OnChannelCellClicked
			};
			data.Add(channelCellInfo);
		}

		channelCellInfo.chatChannel.AddParagraph(e);
	}

	void Awake()
	{
		// The view holds this same collection object, so later adds and removes show up without
		// reassigning it.
		view.data = data;
		if(!chatDialog)
		{
			chatDialog = NGUITools.FindInParents<ChatDialog>(gameObject);
		}
	}

	void OnPrivateChannelCloseClicked(PrivateChatChannelCellInfo info)
	{
		data.Remove(info);
		// Once the click action is cleared, clicks on this info no longer reach the dialog.
		info.onCellClickedAction = null;		
		
		if (chatDialog.currentChannel == info.chatChannel)
		{
			chatDialog.ShowUniverseChat();
		}
	}

	void OnChannelCellClicked(PrivateChatChannelCellInfo info)
	{
		if (chatDialog.currentChannel != info.chatChannel)
		{
			// Just switch to this channel
			chatDialog.currentChannel = info.chatChannel;
		}
		else
		{
			chatDialog.BeginMessageInput();
		}
	}
}
