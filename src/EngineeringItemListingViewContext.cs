/*
 * Supplies the engineering list with the ship's inventory items of the chosen type, excluding
 * Futura rarity, and tells the list when it needs rebuilding. The change flag is raised by setting
 * a type, or when the inventory list object differs from the one last read. Reading items clears
 * the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class EngineeringItemListingViewContext : IItemScrollViewContext, IGeneralScrollViewContext<EquipmentItem>
{
	#region Public Interface
	public EngineeringItemListingViewContext(ItemEngineeringDialogContext dlgContext)
	{
		_dialogContext = dlgContext;
		_hasChanged = true;
	}
	
	public ItemType itemType
	{
		get {return _itemType;}
		set
		{
			_itemType = value;
			_hasChanged = true;
		}
	}
	#endregion

	#region IGeneralScrollViewContext
	private bool _hasChanged;
	public bool hasChanged
	{
		get
		{
			// The list comparison is by reference, so edits inside the same list object don't
			// raise the flag.
			_hasChanged =
				_hasChanged ||
					_items != TibProxy.gameState.MyShip.Inventory
					;
			return _hasChanged;
		}
	}
	
	private List<EquipmentItem> _items;
	public IEnumerable<EquipmentItem> items
	{
		get
		{
			_items = TibProxy.gameState.MyShip.Inventory;
			_hasChanged = false;
			return 
				_items.Where(
					i =>
						i.Rarity != ItemRarity.Futura &&
						i.Type == this.itemType);
		}
	}
	
	public ItemViewContext viewContext
	{
		get;
		private set;
	}

	private ItemType _itemType = (ItemType)sbyte.MinValue;
	
	ItemEngineeringDialogContext _dialogContext;
	#endregion
	
	public void SelectItemToEngineer(EquipmentItem item)
	{
		_dialogContext.selectedInventoryItem = item;
	}
}
