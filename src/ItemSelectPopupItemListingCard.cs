using System;
using System.Text;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;
using Spellbook.Unity.SBUI;

/// <summary>
/// Pooled card for one item in the popup list. The pool's spawn and despawn callbacks reset its
/// toggle and clear its item and callback for reuse.
/// </summary>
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
		// Null clears the title, subtitle and icon. Otherwise both texts are built with the
		// library's markup turned into NGUI markup.
		set
		{
			_item = value;
			if (_item != null)
			{
				StringBuilder stringBuilder = new StringBuilder(200);
				StringBuilder stringBuilder2 = new StringBuilder(200);
				_item.AppendName(stringBuilder);
				_item.AppendSubTitle(stringBuilder2);
				global::TheInfiniteBlack.Library.Markup.GetNGUI(stringBuilder);
				global::TheInfiniteBlack.Library.Markup.GetNGUI(stringBuilder2);
				title.text = stringBuilder.ToString();
				subtitle.text = stringBuilder2.ToString();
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

	/// <summary>
	/// Resources path is "&lt;resourcePath&gt;/&lt;icon enum name&gt;". If loading fails, the
	/// previous icon texture stays.
	/// </summary>
	private void LoadItemTexture(ItemIcon itemIcon)
	{
		string text = $"{resourcePath}/{itemIcon}";
		Texture2D texture2D = Resources.Load<Texture2D>(text);
		if (texture2D == null)
		{
			this.LogD($"did not load {text}");
		}
		else
		{
			icon.mainTexture = texture2D;
		}
	}

	/// <summary>
	/// Clicks that turn the toggle off are ignored, so deselecting never reports an item.
	/// </summary>
	private void OnToggleClicked()
	{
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

	/// <summary>
	/// Dropping the callback keeps a reused card from writing into an old popup's context.
	/// </summary>
	private void OnDespawned()
	{
		this.LogD($"ItemSelectPopupItemListingCard.OnDespawned()");
		item = null;
		setSelectedItem = null;
	}
}
