/*
 * Implements an equipment cell in the garrison screen. It moves its item between the player's
 * inventory and the garrison through game state calls. Each frame it shows the take button while
 * the list is the garrison bank and the bank button while it is the player's own inventory.
 */
using UnityEngine;
using TheInfiniteBlack.Unity;

public class GarrisonEquipmentItemCell : GeneralEquipmentItemCell
{
	public GameObject takeItem;
	public GameObject bankItem;

	public void ItemToInventory() {
		TibProxy.gameState.DoItemFromGarrison(item);
	}
	
	public void ItemToGarrisonBank() {
		TibProxy.gameState.DoItemToGarrison(item);
	}
	
	protected override void Update() {
		base.Update();
		
		// Both buttons and the scroll view are optional references. Without them the base
		// behaviour still runs.
		if (scrollView == null || takeItem == null || bankItem == null)
		{
			return;
		}
		
		// In any other context both buttons stay in whatever state they were last set to.
		switch(scrollView.itemActionContext) {
		case EquipmentItemActionContext.GarrisonBank:
			if (bankItem.activeSelf)
			{
				bankItem.SetActive(false);
			}
			if (!takeItem.activeSelf) 
			{
				takeItem.SetActive(true);
			}
			break;
			
		case EquipmentItemActionContext.InventorySelf:
			if (takeItem.activeSelf)
			{
				takeItem.SetActive(false);
			}
			if (!bankItem.activeSelf) 
			{
				bankItem.SetActive(true);
			}
			break;
		}
	}
}
