/*
 * Runs engineering on the selected item. Each operation button calls ShowEngineeringResults, which
 * records the pending type. For repair, rank, class and rarity changes it also previews the
 * upgraded item and its cost and shows the execute button; ExecuteEngineering then sends the
 * pending type with the item and closes the dialog. Destroy and unbind are sent at once. While
 * enabled, the view listens for inventory changes and closes the dialog when the selected item
 * leaves the ship's inventory.
 */
using System;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity.UI;
using Spellbook.Unity.SBUI;
using UnityEngine;

public class ItemEngineeringView : MonoBehaviour
{
	public SBUIButton		execute;
	public SBUITab			rankUp;
	public SBUITab			rankDown;
	public SBUITab			classUp;
	public SBUITab			classDown;
	public SBUITab			augmentRarity;
	public SBUITab			repair;
	public GameObject		overlay;
	public GameObject		engineeringCostRoot;
	public UILabel			engineeringCostLabel;
	public ItemEngineeringViewItemCard currentItemCard;
	public ItemEngineeringViewItemCard engineeredItemCard;
	ItemEngineeringDialogContext	_dialogContext;
	EngineeringType					_pendingEngineeringType;
	ItemEngineeringDialog			_dialog;
	bool							_isInitialized;
	
	public void ShowRankUpResults()
	{
		ShowEngineeringResults(EngineeringType.RankUp);
	}
	
	public void ShowRankDownResults()
	{
		ShowEngineeringResults(EngineeringType.RankDown);
	}
	
	public void ShowClassUpResults()
	{
		ShowEngineeringResults(EngineeringType.ClassUp);
	}
	
	public void ShowClassDownResults()
	{
		ShowEngineeringResults(EngineeringType.ClassDown);
	}
	
	public void ShowRarityResults()
	{
		ShowEngineeringResults(EngineeringType.Rarity);
	}
	
	public void ShowRepairResults()
	{
		ShowEngineeringResults(EngineeringType.Repair);
	}
	
	public void ShowItemDetails()
	{
		if (_dialogContext.selectedInventoryItem == null) return;
		DialogManager.ShowDialog<ItemDetailsPopup>(_dialogContext.selectedInventoryItem);
	}

	public void RequestDeconstruct()
	{
		ShowEngineeringResults(EngineeringType.Destroy);
	}
	
	public void ExecuteEngineering()
	{
		TibProxy.gameState.DoItemEngineer(_pendingEngineeringType, _dialogContext.selectedInventoryItem);
		
		_dialog.Hide();
	}
	
	public void CancelEngineering()
	{
		// Out-of-range value so no real engineering type stays pending, and nothing is left to execute.
		_pendingEngineeringType = (EngineeringType)sbyte.MinValue;
		NGUITools.SetActiveSelf(engineeringCostRoot, false);
		NGUITools.SetActiveSelf(execute.gameObject, false);
	}
	
	public void RequistUnbind()
	{
		ShowEngineeringResults(EngineeringType.Unbind);
	}
	
	/// <summary>
	/// The pending type is recorded in every case, so ExecuteEngineering sends whichever operation
	/// was previewed last.
	/// </summary>
	void ShowEngineeringResults(EngineeringType engineeringType)
	{
		_pendingEngineeringType = engineeringType;
		
		switch (engineeringType)
		{
			case EngineeringType.Repair:
			case EngineeringType.RankUp:
			case EngineeringType.RankDown:
			case EngineeringType.ClassUp:
			case EngineeringType.ClassDown:
			case EngineeringType.Rarity:
				var upgrade = _dialogContext.selectedInventoryItem.GetUpgrade(engineeringType);
				// The all-# format shows 1234567 as "1,234,567 BlackDollars" and prints no digits
				// at all for a cost of 0.
				engineeringCostLabel.text = string.Format("{0:###,###,###} BlackDollars", _dialogContext.selectedInventoryItem.GetEngineeringCost(engineeringType));
				NGUITools.SetActiveSelf(engineeringCostRoot, true);
				NGUITools.SetActiveSelf(execute.gameObject, true);
				engineeredItemCard.Show(upgrade);
				break;
				
			// Destroy and Unbind skip the cost preview and the execute step; the request goes out
			// as soon as the button is pressed.
			case EngineeringType.Destroy:
				NGUITools.SetActiveSelf(engineeringCostRoot, false);
				NGUITools.SetActiveSelf(execute.gameObject, false);
				TibProxy.gameState.DoItemEngineer(EngineeringType.Destroy, _dialogContext.selectedInventoryItem);
				break;
				
			case EngineeringType.Unbind:
				NGUITools.SetActiveSelf(engineeringCostRoot, false);
				NGUITools.SetActiveSelf(execute.gameObject, false);
				TibProxy.gameState.DoItemEngineer(EngineeringType.Unbind, _dialogContext.selectedInventoryItem);
				break;
		}
	}
	
	void ResetButtonToggleStates()
	{
		ResetButtonToggleHack(rankUp);
		ResetButtonToggleHack(rankDown);
		ResetButtonToggleHack(classUp);
		ResetButtonToggleHack(classDown);
		ResetButtonToggleHack(augmentRarity);
		ResetButtonToggleHack(repair);
		
		NGUITools.SetActiveSelf(engineeringCostRoot, false);
		NGUITools.SetActiveSelf(execute.gameObject, false);
	}
	
	/// <summary>
	/// A toggle in a group that disallows none refuses to switch off, so optionCanBeNone is raised
	/// just long enough to deselect the tab, then restored.
	/// </summary>
	void ResetButtonToggleHack(SBUITab btn)
	{
		if (!btn.isSelected) return;
		
		var tog = btn.GetComponent<UIToggle>();
		tog.optionCanBeNone = true;
		btn.isSelected = false;
		tog.optionCanBeNone = false;
	}
	
	/// <summary>
	/// When an item is selected, the engineered preview card is left as it is; only a missing item
	/// hides both cards.
	/// </summary>
	public void UpdateContent()
	{
		if (_dialogContext == null) return;
		if (_dialogContext.selectedInventoryItem == null)
		{
			currentItemCard.Hide();
			engineeredItemCard.Hide();
		}
		else
		{
			currentItemCard.Show(_dialogContext.selectedInventoryItem);
		}
	}
	
	void TibProxy_onInventoryChangedEvent(object sender, InventoryChangedEventArgs e)
	{
		// Only inventory changes for the player's own ship matter.
		if (e.Source != TibProxy.gameState.MyShip)	return;
		
		// The overlay is hidden for every change to this ship, whether or not the selected item is
		// still there.
		NGUITools.SetActiveSelf(overlay, false);
		
		if (!e.State.MyShip.Inventory.Contains(_dialogContext.selectedInventoryItem))
		{
			_dialogContext.selectedInventoryItem = null;
			currentItemCard.Hide();
			engineeredItemCard.Hide();
			_dialog.Hide();
		}
	}
	#region MonoBehaviour
	/// <summary>
	/// Initialization needs the parent dialog and its context; if either is missing, the view stays
	/// uninitialized and OnEnable retries on the next enable.
	/// </summary>
	void TryInitialize()
	{
		_dialog = NGUITools.FindInParents<ItemEngineeringDialog>(gameObject);
		if (_dialog == null) return;
		if (_dialog.dialogContext == null) return;
		
		_dialogContext = _dialog.dialogContext;
		NGUITools.SetActiveSelf(overlay, false);//Hack to fix overlay initial state
		
		currentItemCard.Hide();
		engineeredItemCard.Hide();
		// Removing before adding keeps the handler subscribed once, however often this runs.
		TibProxy.Instance.onInventoryChangedEvent -= TibProxy_onInventoryChangedEvent;
		TibProxy.Instance.onInventoryChangedEvent += TibProxy_onInventoryChangedEvent;
		_isInitialized = true;
	}
	
	void OnEnable()
	{
		if (!_isInitialized) TryInitialize();
		if (!_isInitialized) return;
		
		TibProxy.Instance.onInventoryChangedEvent -= TibProxy_onInventoryChangedEvent;
		TibProxy.Instance.onInventoryChangedEvent += TibProxy_onInventoryChangedEvent;
		engineeringCostLabel.text = string.Empty;
		
		NGUITools.SetActiveSelf(overlay, false);
		NGUITools.SetActiveSelf(engineeringCostRoot, false);
		NGUITools.SetActiveSelf(execute.gameObject, false);
		UpdateContent();
	}

	/// <summary>
	/// Unsubscribing here pairs with the subscribe in OnEnable, so a disabled view ignores
	/// inventory changes; the tabs and execute button are reset for the next visit.
	/// </summary>
	void OnDisable()
	{
		TibProxy.Instance.onInventoryChangedEvent -= TibProxy_onInventoryChangedEvent;
		
		NGUITools.SetActiveSelf(overlay, false);
		
		currentItemCard.Hide();
		engineeredItemCard.Hide();
		
		ResetButtonToggleStates();
	}
	#endregion
}
