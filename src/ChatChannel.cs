/*
 * Holds the state of one chat channel: its identity, its event filter and a growing list of
 * laid-out paragraph cells. Each added event becomes a cell sized to the width of the scroll
 * view's panel and stamps the last-post time. PruneHistory trims the list using the maxSize and
 * pruneSize a caller has set.
 */
using System;
using Spellbook;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Client.Settings;
using UnityEngine;

public class ChatChannel
{
	private readonly Transform _prefab;

	private UIScrollView _view;

	/// <summary>
	/// Uses the key as the display name too, for channels whose key needs no separate label.
	/// </summary>
	public ChatChannel(ChatType chatType, string channelKey, int sortOrder, Transform prefab, 
		GameEventsFilter filter, UIScrollView view)
		: this(chatType, channelKey, channelKey, sortOrder, prefab, filter, view)
	{
		paragraphs = new ChatParagraphCellInfoCollection();
    }

	public ChatChannel(ChatType chatType, string channelKey, string channelName, int sortOrder, Transform prefab, 
		GameEventsFilter filter, UIScrollView view)
	{
		this.chatType = chatType;
		this.channelKey = channelKey;
		this.channelName = channelName;
		this.sortOrder = sortOrder;
		this.filter = filter;
		// Derived once from chatType and never updated afterwards.
		isPrivate = chatType == ChatType.Private;
		// Starts equal to the display name but can be reassigned through the public setter.
		channelAddress = channelName;
		_prefab = prefab;
		_view = view;
		paragraphs = new ChatParagraphCellInfoCollection();
		// MinValue marks a channel that has never received a paragraph.
		lastPostTime = DateTime.MinValue;
	}

	public ChatParagraphCellInfoCollection paragraphs
	{
        get;
        private set;
	}

	public GameEventsFilter filter { get; set; }
    public bool isPrivate { get; private set; }
	public string channelKey { get; private set; }
	public string channelName { get; private set; }
	/// <summary>
	/// Both sizes are 0 until a caller sets them, and PruneHistory passes them through as they are.
	/// </summary>
	public int maxSize { get; set; }
	public int pruneSize { get; set; }
	public string channelAddress { get; set; }
	public int sortOrder { get; private set; }
	public DateTime lastPostTime { get; private set; }
	public ChatType chatType { get; private set; }

	public void AddParagraph(GameEventArgs e)
	{
		// The panel width is rounded to whole pixels for layout. Example: 319.6 becomes 320.
		var paragraphInfo = new ChatParagraphCellInfo(_prefab,  
            e, Mathf.RoundToInt(_view.panel.width));

		paragraphs.Add(paragraphInfo);
		lastPostTime = DateTime.UtcNow;
	}

	public void AddParagraph(ChatEventArgs e)
	{
		var paragraphInfo = new ChatParagraphCellInfo(_prefab, e, Mathf.RoundToInt(_view.panel.width));
		paragraphs.Add(paragraphInfo);
		lastPostTime = DateTime.UtcNow;
    }

	public void PruneHistory()
	{
		if (paragraphs == null)
		{
			return;
		}
		paragraphs.PruneHistory(maxSize, pruneSize);
	}
}
