/*
 * A dialog offering the same premium-currency packs and external purchase page as the popup. None
 * of its actions hide it, so it stays open after each request. Pack purchases go to the shared
 * in-app purchase manager; the page is opened with the player's name as a query parameter.
 */
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class BlackDollarPurchasesDialog : DialogBase
{
    public void OpenBlackDollarPurchasePage()
    {
        var url = string.Format("https://store.example/purchase/tib/blackdollars.php?playername={0}&mobile=1", TibProxy.gameState.MyPlayer.Name);
        Application.OpenURL(url);
    }

    public void PurchaseTenBlackDollars()
    {
        PreInstantiatedSingleton<InAppPurchaseManager>.Instance.PurchaseTenBlackDollars();
    }

    public void PurchaseOneHundredBlackDollars()
    {
        PreInstantiatedSingleton<InAppPurchaseManager>.Instance.PurchaseOneHundredBlackDollars();
    }

    public void PurchaseFiveHundredBlackDollars()
    {
        PreInstantiatedSingleton<InAppPurchaseManager>.Instance.PurchaseFiveHundredBlackDollars();
    }
	
	#region Overrides
	protected override void OnRegisterEventHandlers()
	{
	}

	protected override void OnUnRegisterEventHandlers()
	{
	}
	#endregion Overrides
}
