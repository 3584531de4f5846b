/*
 * A tab cell for one private chat channel, with a close button whose click list is exposed as
 * onCloseClicked. Resetting or despawning the cell empties its click, long-press and close
 * handlers, so a reused cell does not fire for the channel it showed before.
 */
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Unity;
using System.Collections.Generic;
using UnityEngine;

public class PrivateChatChannelCell : SBUITab, IScrollViewCell
{
	public SBUIButton closeButton;
	public UILabel label;

	UIWidget _widget;

	public Vector3 extents
	{
		get
		{
			if (!_widget)
			{
				_widget = GetComponent<UIWidget>();
			}
			
			return new Vector3(_widget.width / 2f, _widget.height / 2f, 0f);
		}
	}

	public List<EventDelegate> onCloseClicked
	{
		get { return closeButton.onClick; }
	}

	public void ResetVisuals()
	{
		label.text = string.Empty;
		onClick.Clear();
		closeButton.onClick.Clear();
		onLongPress.Clear();
	}

	protected override void OnInit()
	{
		base.OnInit();
		_widget = GetComponent<UIWidget>();
	}

	void OnDespawned()
	{
		onClick.Clear();
		onLongPress.Clear();
		closeButton.onClick.Clear();
	}
}
