/*
 * A bank dialog that lists the player's banked items one item type at a time. Each Show* tab
 * method writes the chosen type into a BankViewContext shared with the scroll view, refreshes the
 * view and stores itself as the current refresh action. OnShow builds a fresh context and fills
 * the title and slot-usage labels. Update polls the bank's change flag and re-runs the stored tab
 * method whenever the flag moves, so the list follows bank changes while the dialog is open.
 */
using System;
using UnityEngine;

using Spellbook.Unity.SBUI;

using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;

public class BankManagementDialog : DialogBase
{
	// Unity Inspector Exposed
	public GameObject itemTypeTabsRoot;
	public UILabel title;
	public UILabel space;
	public int itemTypeToggleGroup;
	public BankItemScrollView itemsScrollView;

	// Internal State
	BankViewContext _viewContext;
	/// <summary>
	/// The tab method last chosen. OnShow does not clear it, so a tab picked during an earlier
	/// showing is re-run after reopening.
	/// </summary>
	Action _listRefreshAction;
	/// <summary>
	/// Last bank change flag seen by Update; OnShow sets it to 0, so any other flag value triggers
	/// one refresh.
	/// </summary>
	int _bankLastChangedId;

	//=====================
	// PUBLIC METHODS
	#region Public Methods
	public void ShowEngines()
	{
		// Relies on OnShow having created _viewContext. The scroll view reads the item type from
		// the same context object.
		_viewContext.itemType = ItemType.Engine;
		itemsScrollView.RefreshView();
		// Stored so Update can repeat this exact tab when the bank changes.
		_listRefreshAction = ShowEngines;
	}

	public void ShowWeapons()
	{
		_viewContext.itemType = ItemType.Weapon;
		itemsScrollView.RefreshView();
		_listRefreshAction = ShowWeapons;
	}

	public void ShowComputers()
	{
		_viewContext.itemType = ItemType.Computer;
		itemsScrollView.RefreshView();
		_listRefreshAction = ShowComputers;
	}

	public void ShowArmor()
	{
		_viewContext.itemType = ItemType.Armor;
		itemsScrollView.RefreshView();
		_listRefreshAction = ShowArmor;
	}

	public void ShowHarvesters()
	{
		_viewContext.itemType = ItemType.Harvester;
		itemsScrollView.RefreshView();
		_listRefreshAction = ShowHarvesters;
	}

	public void ShowStorage()
	{
		_viewContext.itemType = ItemType.Storage;
		itemsScrollView.RefreshView();
		_listRefreshAction = ShowStorage;
	}

    public void ShowSpecials()
    {
        _viewContext.itemType = ItemType.Special;
        itemsScrollView.RefreshView();
        _listRefreshAction = ShowSpecials;
    }
	#endregion Public Methods


	//=====================
	// PROTECTED METHODS
	#region Protected Methods
	protected override void OnRegisterEventHandlers()
	{
	}

	protected override void OnUnRegisterEventHandlers()
	{
	}

	protected override void OnAwake()
	{
		//Populating the item type tab toggle group Ids
		var toggles = itemTypeTabsRoot.GetComponentsInChildren<UIToggle>();
		for(int i = 0; i < toggles.Length; i++)
		{
			// Putting every tab toggle in one shared group makes NGUI treat them as exclusive, so
			// only one tab is checked at a time.
			toggles[i].group = itemTypeToggleGroup;
		}
	}

	protected override void OnShow()
	{
		base.OnShow();
		_bankLastChangedId = 0;
		// A new context per showing drops the item type chosen during the previous showing.
		_viewContext = new BankViewContext();
		itemsScrollView.context = _viewContext;
		title.text = string.Format("{0}'s Bank", TibProxy.gameState.MyPlayer.Name);
		var cap = TibProxy.gameState.Buyables.BankCap;
		var used = TibProxy.gameState.Bank.ItemCount;
        // Computed only when the dialog is shown. Example: 12 items with a cap of 50 gives "12 of
        // 50 bank slots used".
        space.text = string.Format("{0} of {1} bank slots used", used, cap);
	}

	protected override void OnHide()
	{
		base.OnHide();
		itemsScrollView.Clear();
	}

	#endregion Protected Methods


	//=====================
	// PRIVATE METHODS
	#region Private Methods

	// We just look for bank changes
	void Update () 
	{
		if(TibProxy.gameState.Bank.LastChangeFlagID == _bankLastChangedId)
        {
			return;
        }

        
        if(_listRefreshAction != null)
        {
			// Null when no tab has been chosen yet. The flag is still recorded below, so nothing
			// is refreshed until the next change.
			_listRefreshAction();
        }

		_bankLastChangedId = TibProxy.gameState.Bank.LastChangeFlagID;
	}
	#endregion Private Methods

}
