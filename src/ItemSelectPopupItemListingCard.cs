/*
 * List card for one item in the selection popup, showing its name, subtitle and icon. When its
 * SBUITab is clicked on, it passes its item to the setSelectedItem callback set by the scroll
 * view. Cards are pooled, so OnSpawned resets the tab, and OnDespawned clears the item and the
 * callback so a reused card carries nothing over from its last use.
 */
using System;
using System.Text;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;
using Spellbook.Unity.SBUI;

[RequireComponent(typeof(SBUITab))]
public class ItemSelectPopupItemListingCard : GeneralScrollViewCardBase
{
	public UITexture icon;

	public UILabel title;

	public UILabel subtitle;

	private EquipmentItem _item;

	public string resourcePath = "items";

	public Action<EquipmentItem> setSelectedItem;

	private SBUITab _toggle;

	public EquipmentItem item
	{
		get
		{
			return _item;
		}
		set
		{
			// A null item blanks the labels and the icon. A non-null item has its markup converted
			// to NGUI form before display.
			_item = value;
			if (_item != null)
			{
				StringBuilder nameBuilder = new StringBuilder(200);
				StringBuilder subTitleBuilder = new StringBuilder(200);
				_item.AppendName(nameBuilder);
				_item.AppendSubTitle(subTitleBuilder);
				Markup.GetNGUI(nameBuilder);
				Markup.GetNGUI(subTitleBuilder);
				title.text = nameBuilder.ToString();
				subtitle.text = subTitleBuilder.ToString();
				LoadItemTexture(_item.Icon);
			}
			else
			{
				title.text = string.Empty;
				subtitle.text = string.Empty;
				icon.mainTexture = null;
			}
		}
	}

	/// <summary>
	/// Cards that share one group number act as exclusive choices.
	/// </summary>
	public int toggleGroup
	{
		get
		{
			return _toggle.toggleGroup;
		}
		set
		{
			_toggle.toggleGroup = value;
		}
	}

	public System.Collections.Generic.List<EventDelegate> onSelected
	{
		get
		{
			return _toggle.onClick;
		}
	}

	public override void Refresh()
	{
	}

	private void LoadItemTexture(ItemIcon itemIcon)
	{
		// The path is resourcePath followed by the icon's string form. If the texture is missing,
		// the load is logged and the previous icon stays.
		string path = $"{resourcePath}/{itemIcon}";
		Texture2D tex = Resources.Load<Texture2D>(path);
		if (tex == null)
		{
			this.LogD($"did not load {path}");
		}
		else
		{
			icon.mainTexture = tex;
		}
	}

	private void OnToggleClicked()
	{
		// Only a toggle that became active reports, so deselecting a card never clears the
		// selection.
		if (UIToggle.current != null && UIToggle.current.value && setSelectedItem != null)
		{
			setSelectedItem(item);
		}
	}

	private void Awake()
	{
		_toggle = GetComponent<SBUITab>();
		EventDelegate.Add(_toggle.onClick, OnToggleClicked);
		item = null;
	}

	private void OnSpawned()
	{
		this.LogD($"ItemSelectPopupItemListingCard.OnSpawned()");
		_toggle.ResetToggle();
	}

	private void OnDespawned()
	{
		this.LogD($"ItemSelectPopupItemListingCard.OnDespawned()");
		item = null;
		setSelectedItem = null;
	}
}
