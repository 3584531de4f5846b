/*
 * Runs the create-auction dialog for the equipment item in the dialog context. It shows the item's
 * icon, texts, EP cost, durability and pros and cons, lets the player edit a starting bid and a
 * buyout, and posts the auction. Each price box is a disabled label showing a formatted amount
 * until its button enables it for integer entry. Submitting or deselecting the box then runs
 * OnStartBidEntered or OnBuyoutEntered, which store the number in the context and turn the box
 * back into a label.
 */
using System;
using System.Collections;
using System.Text;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class CreateAuctionView : DialogViewBase<CreateAuctionDialogContext>
{
	public string resourcePath = "items";
	public UITexture	itemIcon;						// Icon texture widget
	public UILabel		itemTitle;						// Item name, etc.
	public UILabel		itemSubtitle;					// Item type, etc.
	public UILabel		itemDescription;				// Item flavor text
	public UILabel		itemEquipPoints;				// Engine points.
	public UILabel		itemDurability;					// Current item Durability
	public UIInput		itemStartBid;					// Initial bid
	public UIInput		itemBuyout;					// Buyout amount
	public UITextList	itemDetails;						// Mod details
	public UILabel		auctionPostingFee;				// Fee cost
	UIEventTrigger		_startBidTrigger;
	UIEventTrigger		_buyoutTrigger;
	bool				_isUpdating;
	
	/// <summary>
	/// Starts editing the starting bid. The enabled flag doubles as the editing state, so a click
	/// while editing does nothing. The one-shot Submit on the trigger's deselect list makes leaving
	/// the box commit the typed value, as pressing enter would.
	/// </summary>
	public void OnStartBidClicked()
	{
		if (itemStartBid.enabled) return;
		
		EventDelegate.Add(_startBidTrigger.onDeselect, itemStartBid.Submit, true);
		
		// Enable and select the input box.
		itemStartBid.value = string.Empty;
		itemStartBid.validation = UIInput.Validation.Integer;
		itemStartBid.enabled = true;
		itemStartBid.isSelected = true;
	}

	public void OnSetBuyoutClicked()
	{
		if (itemBuyout.enabled) return;
		
		EventDelegate.Add(_buyoutTrigger.onDeselect, itemBuyout.Submit, true);
		
		// Enable and select the input box.
		itemBuyout.value = string.Empty;
		itemBuyout.validation = UIInput.Validation.Integer;
		itemBuyout.enabled = true;
		itemBuyout.isSelected = true;
	}
	
	/// <summary>
	/// Posts using the bid and buyout currently held in the context, which the entry handlers
	/// update.
	/// </summary>
	public void OnSubmitAuctionClicked()
	{
		TibProxy.gameState.DoAuctionPost(mDialogContext.item, mDialogContext.proposedBid, mDialogContext.proposedBuyout);
		
		// Enough said.
		mDialogContext.dialog.Hide();
	}
	
	public void OnCancelClicked()
	{
		mDialogContext.dialog.Hide();
	}

	#region Private Methods
	/// <summary>
	/// Turns a price box back into a read-only label. Validation is cleared and the box is
	/// deselected and disabled, so its button's enabled check lets a later click start a fresh
	/// edit.
	/// </summary>
	void SetFormattedIntInputValue(UIInput input, string val)
	{
		input.validation = UIInput.Validation.None;
		input.value = val;
		input.isSelected = false;
		input.enabled = false;
	}

	/// <summary>
	/// Same as the string overload, but formats val first: with "{0:$#,###0}", 2500 becomes
	/// "$2,500" and 0 becomes "$0".
	/// </summary>
	void SetFormattedIntInputValue(UIInput input, int val, string format)
	{
		input.validation = UIInput.Validation.None;
		input.value = string.Format(format, val);
		input.isSelected = false;
		input.enabled = false;
	}

	void OnStartBidEntered()
	{
		// Remove this delegate method.
		EventDelegate.Remove(_startBidTrigger.onDeselect, OnStartBidEntered);
		
		// An empty or unparsable entry keeps the previous bid, because the fallback copies it into
		// value, so the box is redrawn with the old amount.
		int value;
		if (int.TryParse(itemStartBid.value, out value))
		{
			mDialogContext.proposedBid		= value;
		}
		else
		{
			value							= mDialogContext.proposedBid;
		}
		
		// Reset the start bid box.
		SetFormattedIntInputValue(itemStartBid, value, "{0:$#,###0}");
	}
	
	void OnBuyoutEntered()
	{
		// Remove this delegate method.
		EventDelegate.Remove(_buyoutTrigger.onDeselect, OnBuyoutEntered);

		int value;
		// A parsed number always updates proposedBuyout, but the box below shows it only when the
		// context's buyoutSet flag is true; otherwise it reads as no buyout.
		if (int.TryParse(itemBuyout.value, out value))	mDialogContext.proposedBuyout = value;
		else											value = mDialogContext.proposedBuyout;	

		// Reset the buyout box.
		if (mDialogContext.buyoutSet) SetFormattedIntInputValue(itemBuyout, value, "{0:$#,###0}");
		else SetFormattedIntInputValue(itemBuyout, "-= NO BUYOUT =-");
	}
	#endregion

	#region MonoBehaviour
	/// <summary>
	/// Awake this instance and do some initial setup.
	/// </summary>
	protected override void OnAwake()
	{
		itemStartBid.enabled	= false;
		itemBuyout.enabled		= false;
		itemStartBid.validation = UIInput.Validation.None;
		itemBuyout.validation	= UIInput.Validation.None;
		
		EventDelegate.Add(itemStartBid.onSubmit, OnStartBidEntered);
		EventDelegate.Add(itemBuyout.onSubmit, OnBuyoutEntered);
		
		_startBidTrigger	= itemStartBid.GetComponent<UIEventTrigger>();
		_buyoutTrigger		= itemBuyout.GetComponent<UIEventTrigger>();
	
		// An event trigger is added when the box has none, since the click handlers need its
		// onDeselect list.
		if (!_startBidTrigger)
		{
			_startBidTrigger	= itemStartBid.gameObject.AddComponent<UIEventTrigger>();
		}
		
		if (!_buyoutTrigger)
		{
			_buyoutTrigger		= itemBuyout.gameObject.AddComponent<UIEventTrigger>();
		}
	}

	protected override void OnShow()
	{
		base.OnShow();
		
		itemStartBid.enabled = false;
		itemBuyout.enabled = false;
		
		StartCoroutine(UpdateVisualsCoroutine());
	}
	
	protected override void OnHide()
	{
		base.OnHide();

		itemStartBid.enabled = false;
		itemBuyout.enabled = false;
		
		ResetVisuals();
	}
	
	IEnumerator UpdateVisualsCoroutine()
	{
		// The flag drops a second start while one is still pending, so two quick shows fill the
		// fields once.
		if (_isUpdating) yield break;
		_isUpdating = true;
	
		// Wait a frame before resetting the visuals.
		yield return 1;
		ResetVisuals();
				
		yield return new WaitForEndOfFrame();
		UpdateVisuals();
		UpdateAuctionDetails();
		
		_isUpdating = false;
	}

	/// <summary>
	/// Writes the fee and both prices straight into the boxes without changing their enabled state.
	/// </summary>
	void UpdateAuctionDetails()
	{
		auctionPostingFee.text	= string.Format("{0:$#,###0}", mDialogContext.postingFee);
		itemStartBid.value		= string.Format("{0:$#,###0}", mDialogContext.proposedBid);
		itemBuyout.value		= mDialogContext.buyoutSet ? string.Format("{0:$#,###0}", mDialogContext.proposedBuyout) : "-= NO BUYOUT =-";
	}
	
	/// <summary>
	/// Updates the contents of the displayed item.
	/// </summary>
	void UpdateVisuals()
	{
		EquipmentItem item = mDialogContext.item;
		
		// Set the icon.
		LoadItemTexture(item.Icon);

		StringBuilder nameBuilder = new StringBuilder(100);
		StringBuilder subTitleBuilder = new StringBuilder(100);
		StringBuilder descriptionBuilder = new StringBuilder(500);
		
		item.AppendName(nameBuilder);
		nameBuilder.GetNGUI();
		itemTitle.text = nameBuilder.ToString();
		
		subTitleBuilder.Append(item.Rarity.GetMarkup());
		item.AppendSubTitle(subTitleBuilder);
		subTitleBuilder.GetNGUI();
		itemSubtitle.text = subTitleBuilder.ToString();
		
		item.AppendDescription(descriptionBuilder);
		descriptionBuilder.GetNGUI();
		itemDescription.text = descriptionBuilder.ToString();
		
		// Points to equip.
		itemEquipPoints.text = string.Format("{0}", item.EPCost);
		
		// Durability.
		itemDurability.text = string.Format("{0}%", item.Durability);
		
		// Pros and Cons
		StringBuilder itemDetailBuilder	= new StringBuilder();
		// Every line of the pros gets a [g] prefix and every line of the cons an [r] prefix: Pros
		// "A\nB" and Cons "C" give "[g]A\n[g]B", a line break, then "[r]C".
		itemDetailBuilder.AppendFormat("{0}", "[g]");
		const string goodRepl = "\n[g]";
		itemDetailBuilder.AppendLine(item.Pros.Replace("\n", goodRepl));
		itemDetailBuilder.AppendFormat("{0}", "[r]");
		const string badRepl = "\n[r]";
		itemDetailBuilder.AppendLine(item.Cons.Replace("\n", badRepl));
		itemDetailBuilder.GetNGUI();
		
		// NGUI UITextList will NOT clear its internal historyBuffer, so we need to find its scrollbar and just hide it.
		
		// HACK :(
		if (itemDetails.scrollBar.barSize < 1) NGUITools.SetActiveSelf(itemDetails.scrollBar.gameObject, true);
    	else NGUITools.SetActiveSelf(itemDetails.scrollBar.gameObject, false);

		itemDetails.Clear();
		itemDetails.Add(itemDetailBuilder.ToString());
		itemDetails.scrollValue = 0;
	}
	
	/// <summary>
	/// Resets the visuals to their defaults.
	/// </summary>
	void ResetVisuals()
	{
		if (itemDetails) itemDetails.Clear();
		itemIcon.mainTexture = null;
		itemTitle.text = string.Empty;
		itemSubtitle.text = string.Empty;
		itemDescription.text = string.Empty;
		itemEquipPoints.text = string.Empty;
		itemDurability.text = string.Empty;
		itemDetails.Clear();

		itemStartBid.value = string.Empty;
		itemBuyout.value = string.Empty;
		auctionPostingFee.text = string.Empty;
	}
	
	void LoadItemTexture(ItemIcon icon)
	{
		// The icon value is formatted under resourcePath, so with the default "items" and an icon
		// X the texture loads from Resources at "items/X".
		string loadPath = string.Format("{0}/{1}", resourcePath, icon);
		
		var tex = Resources.Load<Texture2D>(loadPath);
		
		// On a failed load the icon keeps its current texture, which is null after ResetVisuals.
		if (tex == null)
		{
			this.LogD(string.Format("did not load {0}", loadPath));
		}
		else
		{
			itemIcon.mainTexture = tex;
		}
	}
	
	#endregion
}
