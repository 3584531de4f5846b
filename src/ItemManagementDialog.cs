/*
 * Shows one ship's items in a scroll view filtered to equipped slots, cargo inventory or the
 * player's bank, and sends actions on the selected item to the game state or opens follow-up
 * dialogs. ProcessArgs turns the ship and a starting mode into an action context, and OnShow sets
 * the matching filter toggle. Update then rebuilds the item list from that context every frame,
 * refreshes the labels and pushes the list and context into the scroll view. The filter toggles
 * change only the context field, so the next Update picks up the switch. OnHide clears the list,
 * view and ship and sets _isClosing, which stops further rebuilding.
 */
using System.Collections.Generic;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class ItemManagementDialog : DialogBase
{
	public enum DisplayMode
	{
		EquippedItems,
		Inventory
	}

	public UIToggle equippedFilterToggle;

	public UIToggle inventoryFilterToggle;

	public UIToggle bankFilterToggle;

	public UILabel titleLabel;

	public UILabel equipmentPointsLabel;

	public UILabel inventorySlotsLabel;

	public UILabel bankSlotsLabel;

	public ShipStats shipStats;

	public GeneralEquipmentItemScrollView itemScrollView;

	/// <summary>
	/// Reused buffer that the Update* methods refill each frame; the capacity of 50 only presizes
	/// it.
	/// </summary>
	private readonly List<EquipmentItem> _currentItemList = new List<EquipmentItem>(50);

	private Ship _ship;

	/// <summary>
	/// Decides both which list Update builds and which action set the scroll view receives; the
	/// Self or Other variant depends on whether _ship is the local player's ship.
	/// </summary>
	private EquipmentItemActionContext _currentItemActionContext;

	/// <summary>
	/// Set in OnHide and cleared in OnShow, so Update stops touching a ship and labels that are
	/// being torn down.
	/// </summary>
	private bool _isClosing;

	/// <summary>
	/// args[0] must be the Ship and args[1] the mode, unboxed as an int. For example, (ship, 1)
	/// gives Inventory, which becomes InventorySelf when ship is the player's own. A wrong length
	/// throws, and wrong types fail in the casts.
	/// </summary>
	protected override bool ProcessArgs(object[] args)
	{
		if (args.Length != 2)
		{
			throw new System.ArgumentException("Expected args length is 2.");
		}
		DisplayMode displayMode = (DisplayMode)(int)args[1];
		_ship = (Ship)args[0];
		if (displayMode == DisplayMode.EquippedItems)
		{
			_currentItemActionContext = ((TibProxy.gameState.MyShip == _ship) ? EquipmentItemActionContext.EquippedSelf : EquipmentItemActionContext.EquippedOther);
		}
		else
		{
			_currentItemActionContext = ((TibProxy.gameState.MyShip == _ship) ? EquipmentItemActionContext.InventorySelf : EquipmentItemActionContext.InventoryOther);
		}
		return true;
	}

	/// <summary>
	/// Each Selected* handler acts only when a cell is selected, carries a GeneralEquipmentItemCell
	/// and holds an item; otherwise it does nothing. The shown list reflects the change only once a
	/// later Update rebuilds it from the ship or bank.
	/// </summary>
	public void EquipSelectedItem()
	{
		if (itemScrollView.selectedGameObject != null)
		{
			GeneralEquipmentItemCell cell = itemScrollView.selectedGameObject.GetComponent<GeneralEquipmentItemCell>();
			if (cell != null && cell.item != null)
			{
				TibProxy.gameState.DoItemEquip(cell.item);
			}
		}
	}

	public void UnEquipSelectedItem()
	{
		if (itemScrollView.selectedGameObject != null)
		{
			GeneralEquipmentItemCell cell = itemScrollView.selectedGameObject.GetComponent<GeneralEquipmentItemCell>();
			if (cell != null && cell.item != null)
			{
				TibProxy.gameState.DoItemUnequip(cell.item);
			}
		}
	}

	public void SelectedItemToBank()
	{
		if (itemScrollView.selectedGameObject != null)
		{
			GeneralEquipmentItemCell cell = itemScrollView.selectedGameObject.GetComponent<GeneralEquipmentItemCell>();
			if (cell != null && cell.item != null)
			{
				TibProxy.gameState.DoItemToBank(cell.item);
			}
		}
	}

	public void SelectedItemFromBank()
	{
		if (itemScrollView.selectedGameObject != null)
		{
			GeneralEquipmentItemCell cell = itemScrollView.selectedGameObject.GetComponent<GeneralEquipmentItemCell>();
			if (cell != null && cell.item != null)
			{
				TibProxy.gameState.DoItemFromBank(cell.item);
			}
		}
	}

	/// <summary>
	/// Like UpgradeSelectedItem, this opens a separate dialog for the item instead of acting on it
	/// directly.
	/// </summary>
	public void SelectedItemToAuction()
	{
		if (itemScrollView.selectedGameObject != null)
		{
			GeneralEquipmentItemCell cell = itemScrollView.selectedGameObject.GetComponent<GeneralEquipmentItemCell>();
			if (cell != null && cell.item != null)
			{
				DialogManager.ShowDialog<CreateAuctionDialog>(cell.item);
			}
		}
	}

	public void JettisonSelectedItem()
	{
		if (itemScrollView.selectedGameObject != null)
		{
			GeneralEquipmentItemCell cell = itemScrollView.selectedGameObject.GetComponent<GeneralEquipmentItemCell>();
			if (cell != null && cell.item != null)
			{
				TibProxy.gameState.DoItemJettison(cell.item);
			}
		}
	}

	public void UpgradeSelectedItem()
	{
		if (itemScrollView.selectedGameObject != null)
		{
			GeneralEquipmentItemCell cell = itemScrollView.selectedGameObject.GetComponent<GeneralEquipmentItemCell>();
			if (cell != null && cell.item != null)
			{
				DialogManager.ShowDialog<ItemEngineeringDialog>(cell.item);
			}
		}
	}

	public void ScrapSelectedItem()
	{
		if (itemScrollView.selectedGameObject != null)
		{
			GeneralEquipmentItemCell cell = itemScrollView.selectedGameObject.GetComponent<GeneralEquipmentItemCell>();
			if (cell != null && cell.item != null)
			{
				// The sale goes through the local StarPort taken from game state.
				TibProxy.gameState.DoItemSell(TibProxy.gameState.Local.StarPort, cell.item);
			}
		}
	}

	/// <summary>
	/// Runs on every toggle change, including for the toggle that just turned off. Only the toggle
	/// that became true sets the context, so switching within a group updates it once.
	/// </summary>
	public void OnItemFilterChanged()
	{
		if (UIToggle.current != null && UIToggle.current.value)
		{
			if (UIToggle.current == equippedFilterToggle && UIToggle.current.value)
			{
				_currentItemActionContext = EquipmentItemActionContext.EquippedSelf;
			}
			else if (UIToggle.current == inventoryFilterToggle && UIToggle.current.value)
			{
				_currentItemActionContext = EquipmentItemActionContext.InventorySelf;
			}
			else if (UIToggle.current == bankFilterToggle && UIToggle.current.value)
			{
				_currentItemActionContext = EquipmentItemActionContext.Bank;
			}
		}
	}

	protected override void OnRegisterEventHandlers()
	{
	}

	protected override void OnUnRegisterEventHandlers()
	{
	}

	protected override void OnShow()
	{
		_isClosing = false;
		shipStats.UpdateVisuals(_ship);
		titleLabel.text = $"{_ship.Title}'s {_ship.Class}";
		// The bank toggle is shown only for the player's own ship, but the Bank case below forces
		// it visible. Contexts not listed fall to the default branch and show equipped items.
		NGUITools.SetActiveSelf(bankFilterToggle.gameObject, TibProxy.gameState.MyShip == _ship);
		switch (_currentItemActionContext)
		{
		case EquipmentItemActionContext.Bank:
			NGUITools.SetActiveSelf(bankFilterToggle.gameObject, true);
			bankFilterToggle.value = true;
			break;
		case EquipmentItemActionContext.InventorySelf:
		case EquipmentItemActionContext.InventoryOther:
			inventoryFilterToggle.value = true;
			break;
		default:
			equippedFilterToggle.value = true;
			break;
		case EquipmentItemActionContext.EquippedSelf:
		case EquipmentItemActionContext.EquippedOther:
			equippedFilterToggle.value = true;
			break;
		}
	}

	/// <summary>
	/// Editor context-menu helper that logs each listed item next to whatever the player's own
	/// ship, not _ship, has equipped in that slot.
	/// </summary>
	[ContextMenu("Dump CurrentItemList")]
	public void DumpItemList()
	{
		foreach (EquipmentItem item in _currentItemList)
		{
			this.LogD($"{item.LongName} - {item.Type}:Equipped - {TibProxy.gameState.MyShip.GetEquippedItem(item.Type)}");
		}
	}

	/// <summary>
	/// _ship is nulled, so Update stays idle until ProcessArgs and OnShow run again. Resetting the
	/// equipped toggle makes the dialog reopen on that filter.
	/// </summary>
	protected override void OnHide()
	{
		_isClosing = true;
		_currentItemList.Clear();
		itemScrollView.ClearData();
		_ship = null;
		equipmentPointsLabel.text = string.Empty;
		inventorySlotsLabel.text = string.Empty;
		bankSlotsLabel.text = string.Empty;
		equippedFilterToggle.value = true;
	}

	private void UpdateInventoryItems()
	{
		// Clearing first means a null ship leaves an empty list rather than stale items.
		_currentItemList.Clear();
		if (_ship == null)
		{
			return;
		}
		_currentItemList.AddRange(_ship.Inventory);
		_currentItemActionContext = ((_ship == TibProxy.gameState.MyShip) ? EquipmentItemActionContext.InventorySelf : EquipmentItemActionContext.InventoryOther);
	}

	private void UpdateBankItems()
	{
		_currentItemList.Clear();
		// Bank items come from the game state, not from _ship. A missing game state or bank yields
		// an empty list and leaves the context unchanged.
		if (TibProxy.gameState == null || TibProxy.gameState.Bank == null)
		{
			return;
		}
		_currentItemList.AddRange(TibProxy.gameState.Bank.Items);
		_currentItemActionContext = EquipmentItemActionContext.Bank;
	}

	/// <summary>
	/// Lists the seven slot types, in this fixed order. Empty slots are skipped, so the list
	/// can hold zero to seven items.
	/// </summary>
	private void UpdateEquippedItems()
	{
		_currentItemList.Clear();
		if (_ship == null)
		{
			return;
		}
		EquipmentItem weapon = _ship.GetEquippedItem(ItemType.Weapon);
		EquipmentItem armor = _ship.GetEquippedItem(ItemType.Armor);
		EquipmentItem storage = _ship.GetEquippedItem(ItemType.Storage);
		EquipmentItem harvester = _ship.GetEquippedItem(ItemType.Harvester);
		EquipmentItem engine = _ship.GetEquippedItem(ItemType.Engine);
		EquipmentItem computer = _ship.GetEquippedItem(ItemType.Computer);
		EquipmentItem special = _ship.GetEquippedItem(ItemType.Special);
		if (weapon != null)
		{
			_currentItemList.Add(weapon);
		}
		if (armor != null)
		{
			_currentItemList.Add(armor);
		}
		if (storage != null)
		{
			_currentItemList.Add(storage);
		}
		if (harvester != null)
		{
			_currentItemList.Add(harvester);
		}
		if (engine != null)
		{
			_currentItemList.Add(engine);
		}
		if (computer != null)
		{
			_currentItemList.Add(computer);
		}
		if (special != null)
		{
			_currentItemList.Add(special);
		}
		_currentItemActionContext = ((_ship == TibProxy.gameState.MyShip) ? EquipmentItemActionContext.EquippedSelf : EquipmentItemActionContext.EquippedOther);
	}

	/// <summary>
	/// Caps are shown only for the player's own ship. For example, 5 items with a cap of 20 read "5
	/// of 20 Inventory Slots". For another ship only the item count appears, and the bank label
	/// keeps its old text until OnHide clears it.
	/// </summary>
	private void UpdateFilterLabels()
	{
		if (_ship != null)
		{
			equipmentPointsLabel.text = $"{_ship.UsedEP} of {_ship.MaxEP} EquipPoints";
			if (TibProxy.gameState.MyShip == _ship)
			{
				inventorySlotsLabel.text = $"{_ship.Inventory.Count} of {TibProxy.gameState.Buyables.InventoryCap} Inventory Slots";
				bankSlotsLabel.text = $"{TibProxy.gameState.Bank.ItemCount} of {TibProxy.gameState.Buyables.BankCap} Bank Slots";
			}
			else
			{
				inventorySlotsLabel.text = $"{_ship.Inventory.Count} Items";
			}
		}
	}

	/// <summary>
	/// Per-frame order: ship stats, then the list for the current context, then labels, then the
	/// scroll view receives list and context together. Unknown contexts fall back to inventory.
	/// </summary>
	private void Update()
	{
		if (!_isClosing && _ship != null)
		{
			shipStats.UpdateVisuals(_ship);
			switch (_currentItemActionContext)
			{
			case EquipmentItemActionContext.InventorySelf:
			case EquipmentItemActionContext.InventoryOther:
				UpdateInventoryItems();
				break;
			case EquipmentItemActionContext.EquippedSelf:
			case EquipmentItemActionContext.EquippedOther:
				UpdateEquippedItems();
				break;
			case EquipmentItemActionContext.Bank:
				UpdateBankItems();
				break;
			default:
				UpdateInventoryItems();
				break;
			}
			UpdateFilterLabels();
			itemScrollView.SetData(_currentItemList, _currentItemActionContext);
		}
	}
}
