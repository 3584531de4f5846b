/*
 * Lets the player choose which item category the engineering list shows. Each category button sets
 * the listing context's item type, refreshes the scroll view and stores itself as the refresh
 * action. Update replays that action whenever the context reports a change, such as the ship's
 * inventory list being replaced. Start builds the context from the parent ItemEngineeringDialog's
 * context and gives it to the scroll view.
 */
using System;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class EngineeringItemListingView : MonoBehaviour
{
	public EngineeringItemScrollView	itemScrollView;
	Action								_listRefreshAction;
	public EngineeringItemListingViewContext viewContext { get; private set; }
	
	public void ShowEngines()
	{
		viewContext.itemType = ItemType.Engine;
		itemScrollView.RefreshView();
		
		// Stored so Update can rerun this category's refresh when the context changes.
		_listRefreshAction = this.ShowEngines;
	}
	
	public void ShowWeapons()
	{
		viewContext.itemType = ItemType.Weapon;
		itemScrollView.RefreshView();
		
		_listRefreshAction = this.ShowWeapons;
	}
	
	public void ShowComputers()
	{
		viewContext.itemType = ItemType.Computer;
		itemScrollView.RefreshView();
		
		_listRefreshAction = this.ShowComputers;
	}
	
	public void ShowArmor()
	{
		viewContext.itemType = ItemType.Armor;
		itemScrollView.RefreshView();
		
		_listRefreshAction = this.ShowArmor;
	}
	
	public void ShowHarvesters()
	{
		viewContext.itemType = ItemType.Harvester;
		itemScrollView.RefreshView();
		
		_listRefreshAction = this.ShowHarvesters;
	}
	
	public void ShowStorage()
	{
		viewContext.itemType = ItemType.Storage;
		itemScrollView.RefreshView();
		
		_listRefreshAction = this.ShowStorage;
	}
	
	public void ShowSpecials()
	{
		viewContext.itemType = ItemType.Special;
		itemScrollView.RefreshView();
		
		_listRefreshAction = this.ShowSpecials;
	}
	
	void Start()
	{
		var itemEngineeringDlg = NGUITools.FindInParents<ItemEngineeringDialog>(gameObject);
		if (!itemEngineeringDlg) 				this.LogD(string.Format("EngineeringItemListingView - could not find parent dialog"));
		else if (itemEngineeringDlg.dialogContext == null) 	this.LogD(string.Format("EngineeringItemListingView - dialog context is null"));
		
		viewContext = new EngineeringItemListingViewContext(itemEngineeringDlg.dialogContext);
		itemScrollView.context = viewContext;
	}
	
	void Update()
	{
		if (viewContext.hasChanged)
		{
			// Nothing is refreshed until a category button has been pressed at least once.
			if (_listRefreshAction != null) _listRefreshAction();
		}
	}	
}
