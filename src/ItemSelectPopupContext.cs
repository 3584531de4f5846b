/*
 * Shared state between the popup, its listing scroll view and the details card: the item-list
 * supplier, the cached listing and the current selection. hasChanged tells the view to rebuild
 * when the supplier was replaced or now returns a different list instance. Reading items caches
 * the list and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library.Items;

public class ItemSelectPopupContext : IItemScrollViewContext, IGeneralScrollViewContext<EquipmentItem>
{
	private bool _hasChanged;

	private Func<List<EquipmentItem>> _getItemList;

	private EquipmentItem _selectedItem;

	private List<EquipmentItem> _itemListing;

	/// <summary>
	/// With no supplier, this reports a change only until items has cached a list. The comparison
	/// is by reference, so items added to the same list instance are not detected.
	/// </summary>
	public bool hasChanged
	{
		get
		{
			if (_getItemList == null)
			{
				return _itemListing == null;
			}
			List<EquipmentItem> itemList = getItemList();
			return _hasChanged || !ReferenceEquals(itemList, _itemListing);
		}
	}

	public IEnumerable<EquipmentItem> items
	{
		get
		{
			_itemListing = ((_getItemList == null) ? new List<EquipmentItem>(1) : getItemList());
			_hasChanged = false;
			// NoDrop items are left out of what the view shows.
			return _itemListing.Where((EquipmentItem itm) => !itm.NoDrop);
		}
	}

	public ItemViewContext viewContext { get; private set; }

	public Func<List<EquipmentItem>> getItemList
	{
		get
		{
			return _getItemList;
		}
		set
		{
			_getItemList = value;
			_hasChanged = true;
		}
	}

	public bool selectedItemChanged { get; private set; }

	public EquipmentItem selectedItem
	{
		get
		{
			return _selectedItem;
		}
		set
		{
			_selectedItem = value;
			selectedItemChanged = true;
		}
	}

	/// <summary>
	/// _hasChanged and selectedItemChanged keep their values.
	/// </summary>
	public void ResetContext()
	{
		_selectedItem = null;
		_getItemList = null;
	}
}
