/*
 * Popup that lets the player pick one equipment item from a list supplied by a callback, then
 * reports the choice, or null on cancel, to onClosePopupAction when it hides. OnAwake creates the
 * shared ItemSelectPopupContext and hands it to the scroll view. Cards write the selection into
 * that context, and OnHide reads it, calls the callback once, then clears both the callback and
 * the context.
 */
using System;
using System.Collections.Generic;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using Spellbook.Unity.SBUI;

public class ItemSelectPopup : DialogBase
{
	public ItemSelectPopupItemListingScrollView itemListingScrollView;

	public SBUIButton acceptItemSelection;

	public SBUIButton cancelItemSelection;

	private int _initialPanelDepth;

	private Action<EquipmentItem> _onClosePopupAction;

	public ItemSelectPopupContext context { get; private set; }

	/// <summary>
	/// Keeps the list panel one depth above the popup's own panel so the list draws over it.
	/// </summary>
	public int basePanelDepth
	{
		get
		{
			return base.panel.depth;
		}
		set
		{
			base.panel.depth = value;
			itemListingScrollView.panelDepth = base.panel.depth + 1;
		}
	}

	public Action<EquipmentItem> onClosePopupAction
	{
		get
		{
			return _onClosePopupAction;
		}
		set
		{
			_onClosePopupAction = value;
		}
	}

	public Func<List<EquipmentItem>> onGetItemList
	{
		get
		{
			return context.getItemList;
		}
		set
		{
			// Clearing before the refresh makes a new supplier replace the shown cards at once.
			itemListingScrollView.Clear();
			context.getItemList = value;
			itemListingScrollView.RefreshView();
		}
	}

	public void OnAcceptItemSelectionClicked()
	{
		Hide();
	}

	public void OnCancelItemSelectionClicked()
	{
		// Nulling before Hide makes OnHide pass null to the callback, which is the only difference
		// between cancel and accept.
		context.selectedItem = null;
		Hide();
	}

	protected override void OnRegisterEventHandlers()
	{
	}

	protected override void OnUnRegisterEventHandlers()
	{
	}

	protected override void OnShow()
	{
		base.OnShow();
		itemListingScrollView.panelDepth = base.panel.depth + 1;
		itemListingScrollView.Clear();
		itemListingScrollView.RefreshView();
	}

	protected override void OnHide()
	{
		base.OnHide();
		if (onClosePopupAction != null)
		{
			onClosePopupAction(context.selectedItem);
		}
		onClosePopupAction = null;
		context.ResetContext();
	}

	protected override void OnAwake()
	{
		context = new ItemSelectPopupContext();
		itemListingScrollView.context = context;
		_initialPanelDepth = base.panel.depth;
	}

	/// <summary>
	/// Restores the depth captured in OnAwake, undoing any basePanelDepth change made while the
	/// popup was open.
	/// </summary>
	private void OnDisable()
	{
		basePanelDepth = _initialPanelDepth;
	}
}
