/*
 * Implements a market cell that buys its item at the docked star port, paying in either credits or
 * BlackDollars. Both actions do nothing when Local.StarPort is null.
 */
using UnityEngine;
using TheInfiniteBlack.Unity;

public class MarketEquipmentItemCell : GeneralEquipmentItemCell
{
	public void BuyWithCredits() {
		if (TibProxy.gameState.Local.StarPort == null) {
            return;
        }
        TibProxy.gameState.DoItemBuy(TibProxy.gameState.Local.StarPort, item, TheInfiniteBlack.Library.Client.CurrencyType.Credits);
	}

    public void BuyWithBlackDollars() {
		if (TibProxy.gameState.Local.StarPort == null) {
            return;
        }
        TibProxy.gameState.DoItemBuy(TibProxy.gameState.Local.StarPort, item, TheInfiniteBlack.Library.Client.CurrencyType.BlackDollars);		
	}
}
