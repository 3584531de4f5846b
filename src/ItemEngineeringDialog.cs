/*
 * Hosts item engineering, switching between a listing of inventory items and a view that engineers
 * the selected one. OnAwake creates the shared context and subscribes ShowItemEngineeringView to
 * its selection-change list, so picking an item anywhere switches views. Showing takes the item as
 * its single argument. Hiding clears the selection, restores the panel depth saved in OnAwake and
 * deactivates both views.
 */
using System;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class ItemEngineeringDialog : DialogBase
{
	public EngineeringItemListingView itemListingView;
	
	public ItemEngineeringView itemEngineeringView;
	int _initialPanelDepth;
	
	public ItemEngineeringDialogContext dialogContext { get; private set; }
	
	protected override bool ProcessArgs(object[] args)
	{
		// The one argument must be an EquipmentItem, or the cast below throws.
		if (args.Length != 1) throw new ArgumentException("Expected args length is 1");
		
		panelDepth = UIPanel.nextUnusedDepth;
		dialogContext.selectedInventoryItem = (EquipmentItem)args[0];
		
		return false;
	}
	
	public void ShowItemListingView()
	{
		// Clearing to null raises no change event, so this doesn't bounce back to the engineering
		// view.
		dialogContext.selectedInventoryItem = null;
		NGUITools.SetActiveSelf(itemEngineeringView.gameObject, false);
		NGUITools.SetActiveSelf(itemListingView.gameObject, true);
	}
	
	public void ShowItemEngineeringView()
	{
		NGUITools.SetActiveSelf(itemListingView.gameObject, false);
		NGUITools.SetActiveSelf(itemEngineeringView.gameObject, true);
	}
	
	protected override void OnShow()
	{
		base.OnShow();
		
		ShowItemEngineeringView();
	}
	
	protected override void OnHide()
	{
		base.OnHide();
		
		dialogContext.selectedInventoryItem = null;
		Resources.UnloadUnusedAssets();
		
		panel.depth = _initialPanelDepth;
		
		NGUITools.SetActiveSelf(itemEngineeringView.gameObject, false);
		NGUITools.SetActiveSelf(itemListingView.gameObject, false);
		Resources.UnloadUnusedAssets();
	}

	#region MonoBehaviour
	protected override void OnAwake()
	{
		base.OnAwake();
	
		_initialPanelDepth = panel.depth;
		dialogContext = new ItemEngineeringDialogContext(panel);
		EventDelegate.Add(dialogContext.onSelectedInventoryItemChanged, ShowItemEngineeringView, false);
		NGUITools.SetActiveSelf(itemEngineeringView.gameObject, false);
		NGUITools.SetActiveSelf(itemListingView.gameObject, false);
	}
	#endregion
	
	protected override void OnRegisterEventHandlers()
	{
	}
	
	protected override void OnUnRegisterEventHandlers()
	{
	}
}
