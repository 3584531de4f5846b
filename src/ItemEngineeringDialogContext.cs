/*
 * Shares the engineering dialog's panel and selected item between its views. Assigning a different
 * non-null item runs every delegate in onSelectedInventoryItemChanged; assigning null or the same
 * item runs none.
 */
using System.Collections.Generic;
using TheInfiniteBlack.Library.Items;
using UnityEngine;

public class ItemEngineeringDialogContext
{
	EquipmentItem _selectedInventoryItem;
	
	public ItemEngineeringDialogContext(UIPanel dlgPanel)
	{
		dialogPanel = dlgPanel;
	}

	public UIPanel dialogPanel { get; private set; }
	public List<EventDelegate> onSelectedInventoryItemChanged = new List<EventDelegate>();
	
	public EquipmentItem selectedInventoryItem
	{
		get {return _selectedInventoryItem;}
			
		set
		{
			if (_selectedInventoryItem == value) return;
			_selectedInventoryItem = value;
			if (_selectedInventoryItem != null) EventDelegate.Execute(onSelectedInventoryItemChanged);
		}
	}
}
