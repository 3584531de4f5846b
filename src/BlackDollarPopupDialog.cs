/*
 * A popup offering three fixed premium-currency packs through the in-app purchase manager, plus an
 * external purchase page. Each action hides the popup. The page opens only after the popup hides;
 * the pack purchases hide it before calling the manager. The message label text captured at Awake
 * is put back on every hide.
 */
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class BlackDollarPopupDialog : DialogBase
{
    public UILabel messageText;
    public SBUIButton buyTenBlackDollars;
    public SBUIButton buyOneHundredBlackDollars;
    public SBUIButton buyFiveHundredBlackDollars;
    public SBUIButton openBlackDollarPurchasePage;

    string _defaultMessageText;

    public void PurchaseTenBlackDollars()
    {
        // Hidden before the purchase starts, so the popup is already gone when the store flow
        // begins.
        Hide();
        PreInstantiatedSingleton<InAppPurchaseManager>.Instance.PurchaseTenBlackDollars();
    }

    public void PurchaseOneHundredBlackDollars()
    {
        Hide();
        PreInstantiatedSingleton<InAppPurchaseManager>.Instance.PurchaseOneHundredBlackDollars();
    }

    public void PurchaseFiveHundredBlackDollars()
    {
        Hide();
        PreInstantiatedSingleton<InAppPurchaseManager>.Instance.PurchaseFiveHundredBlackDollars();
    }

    public void OpenBlackDollarPurchasePage()
    {
        // The player's name is placed in the page's query string so the purchase is credited to
        // this player.
        var url = string.Format("https://store.example/purchase/tib/blackdollars.php?playername={0}&mobile=1", TibProxy.gameState.MyPlayer.Name);
        Application.OpenURL(url);
        Hide();
    }

    public void OnCloseClicked()
    {
        Hide();
    }

    #region Overrides
    protected override void OnAwake()
    {
        base.OnAwake();
        // Captured once, before any caller changes the message, to serve as the default.
        _defaultMessageText = messageText.text;
    }

    protected override void OnHide()
    {
        base.OnHide();
        // Restored so a message set for one showing does not carry into the next.
        messageText.text = _defaultMessageText;
    }

    protected override void OnRegisterEventHandlers()
    {
    }

    protected override void OnUnRegisterEventHandlers()
    {
    }
    #endregion Overrides
}
