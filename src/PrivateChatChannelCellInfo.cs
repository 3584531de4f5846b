/*
 * Binds a ChatChannel to a pooled tab cell. Binding sets the label and position and wires the
 * cell's click, close and long-press events to this info. Clicks and closes are forwarded to the
 * optional action fields set by the owner. A long press opens the channel's leaderboard page in
 * the in-app browser.
 */
using System;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class PrivateChatChannelCellInfo : ScrollViewCellInfoBase<ChatChannel, PrivateChatChannelCell>
{
    public Action<PrivateChatChannelCellInfo> onCellClickedAction;
    public Action<PrivateChatChannelCellInfo> onCloseClickedAction;
        
	public PrivateChatChannelCellInfo(Transform prefab, ChatChannel data) : base(prefab, data)
	{
	}

	public string key { get { return mCellData.channelKey; } }
	public string channelName { get { return mCellData.channelName; } }
	public ChatChannel chatChannel { get { return mCellData; } }

	protected override void SetVisuals(PrivateChatChannelCell cell)
	{
		cell.label.text = mCellData.channelName;
		cell.transform.localPosition = localPosition;
		// Handlers are added on every bind. The cell clears these lists when it is reset or
		// despawned, so they do not pile up across reuse.
		EventDelegate.Add(cell.onClick, OnCellClicked);
		EventDelegate.Add(cell.onCloseClicked, OnCloseClicked);
        EventDelegate.Add(cell.onLongPress, OnCellLongPress);
    }

    protected void OnCloseClicked()
    {
        // A null action means the event is simply ignored.
        if (onCloseClickedAction != null)
        {
            onCloseClickedAction(this);
        }
    }

    protected void OnCellClicked()
    {
        if (onCellClickedAction != null)
        {
            onCellClickedAction(this);
        }
    }
    
    protected void OnCellLongPress()
    {
        string channelLeaderboardUrl = WebFiles.GetPlayerLeaderboardUrl(mCellData.channelKey, TibProxy.Instance.serverId);
        InlineWebBrowser.Show(channelLeaderboardUrl);
    }
}
