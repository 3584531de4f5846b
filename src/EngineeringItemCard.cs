/*
 * Renders one inventory item as a card in the engineering list. It shows the name, a rarity-marked
 * subtitle, the description, green pros, orange-red cons, EP cost and durability, and grows the
 * card to fit the pros and cons. The card finds the listing context through its parent
 * EngineeringItemScrollView, and its select button hands the item to that context.
 */
using System;
using System.Text;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class EngineeringItemCard : EquipmentItemCardBase
{
	#region Public Inspector
	public UILabel			title;
	public UILabel			subTitle;
	public UILabel			description;
	public UILabel			itemPros;
	public UILabel			itemCons;
	public UILabel			equipPoints;
	public UILabel			durability;
	public UILabel			creditValue;
	public SBUIButton		itemEngineering;
	public SBUIButton		itemDetails;
	public int				minHeight;
	#endregion

	#region Public Interface
	/// <summary>
	/// Stays null until a parent EngineeringItemScrollView is found; SelectForEngineering needs it
	/// set.
	/// </summary>
	EngineeringItemListingViewContext _viewContext;
	
	public void SelectForEngineering()
	{
		_viewContext.SelectItemToEngineer(item);
	}
	
	public void ShowItemProgress()
	{
		DialogManager.ShowDialog<ItemDetailsPopup>(item);
	}
	#endregion

	#region MonoBehaviour
	void Start()
	{
		var scrollView = NGUITools.FindInParents<EngineeringItemScrollView>(gameObject);
		if (scrollView != null)
		{
			_viewContext = scrollView.context;
		}
	}
	#endregion
	
	#region GeneralScrollViewCardBase
	/// <summary>
	/// Updates the visuals for this item.
	/// </summary>
	protected override void UpdateVisuals()
	{
		base.UpdateVisuals();
		
		StringBuilder nameBuilder = new StringBuilder(500);
		StringBuilder subTitleBuilder = new StringBuilder(500);
		StringBuilder descriptionBuilder = new StringBuilder(500);
		StringBuilder prosBuilder = new StringBuilder(500);
		StringBuilder consBuilder = new StringBuilder(500);
		
		item.AppendName(nameBuilder);
		nameBuilder.GetNGUI();
		title.text = nameBuilder.ToString();
		
		subTitleBuilder.Append(item.Rarity.GetMarkup());
		item.AppendSubTitle(subTitleBuilder);		
		subTitleBuilder.Append("[-] ");
		subTitleBuilder.GetNGUI();
		subTitle.text = subTitleBuilder.ToString();
		
		// [d1f1ff] and [-] wrap the description in an NGUI color and then revert to the previous
		// color.
		descriptionBuilder.Append("[d1f1ff]");
		item.AppendDescription(descriptionBuilder);
		descriptionBuilder.Append("[-]");
		description.text = descriptionBuilder.ToString();

		item.AppendProsAndCons(prosBuilder, consBuilder);
		prosBuilder.Insert(0, "[00ff00]");
		consBuilder.Insert(0, "[ff4400]");
		prosBuilder.Append("[-]");
		consBuilder.Append("[-]");
		itemPros.text = prosBuilder.ToString();
		itemCons.text = consBuilder.ToString();
		
		// Height comes from how far down each label sits. With cons at y -80 and pros at y -95 the
		// larger depth is 95, and with minHeight 60 the card becomes 95 + 12 = 107.
		var conHeight = Mathf.RoundToInt(-itemCons.transform.localPosition.y);
		var proHeight = Mathf.RoundToInt(-itemPros.transform.localPosition.y);
		var proConHeight = Math.Max(proHeight, conHeight);
		mWidget.height = Math.Max(minHeight, proConHeight) + 12;

		equipPoints.text = string.Format("{0}", item.EPCost);
		durability.text = string.Format("{0}%", item.Durability);
	}
	
	protected override void OnSpawned()
	{
		base.OnSpawned();
		
		title.text = string.Empty;
		subTitle.text = string.Empty;
		description.text = string.Empty;
		itemPros.text = string.Empty;
		itemCons.text = string.Empty;
		equipPoints.text = string.Empty;
		durability.text = string.Empty;
		// Resets the height to minHeight so a reused card doesn't keep the previous item's height.
		mWidget.height = minHeight;
		
		// The context lookup from Start is repeated here while the context is still missing.
		if (_viewContext == null)
		{
			var scrollView = NGUITools.FindInParents<EngineeringItemScrollView>(gameObject);
			if (scrollView != null)
			{
				_viewContext = scrollView.context;
			}
		}
	}
	
	protected override void OnDespawned()
	{
		base.OnDespawned();
	}
	#endregion
}
