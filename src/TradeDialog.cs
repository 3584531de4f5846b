/*
 * Runs a two-party trade: ProcessArgs starts a new proposal to a chosen player, and a trade event
 * from TibProxy replaces the current trade and shows the dialog. The player's credits, black
 * dollars and item are edited on myOfferCard, which holds MyOffer.Copy() rather than the trade's
 * own offer. AcceptTrade writes the card values back into the TradeEventArgs, serializes it and
 * sends it over the game state's network. The two submit handlers set per-input flags that
 * LateUpdate clears, so each input is applied at most once per frame. Update commits an input when
 * it loses focus and toggles between the item button and the selected item.
 */
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Network;
using UnityEngine;

public class TradeDialog : TheInfiniteBlack.Unity.UI.DialogBase
{
    #region Public Fields

    /// <summary>
    /// myOfferCard is the player's editable offer. theirOfferCard shows the other side's offer and
    /// is assigned the trade's TheirOffer directly.
    /// </summary>
    public TradeComponentCard myOfferCard;
    public TradeComponentCard theirOfferCard;

    /// <summary>
    /// Update keeps exactly one of these two roots active: selectedItemRoot when a trade exists and
    /// the card has an item, itemSelectButtonRoot otherwise.
    /// </summary>
    public GameObject selectedItemRoot;
    public GameObject itemSelectButtonRoot;

    public UILabel acceptButtonText;

    /// <summary>
    /// Each background also marks focus. Update enables it only while its input is selected, so a
    /// background still enabled while its input is unselected means the input lost focus this
    /// frame.
    /// </summary>
    public UIInput creditsInput;
    public UISprite creditsInputBackground;
    public UIInput blackDollarsInput;
    public UISprite blackDollarsInputBackground;

    #endregion

    #region Private Fields

    /// <summary>
    /// Null before any trade starts, after ResetState and after a failed trade. CancelTrade and
    /// Update both allow for the null case.
    /// </summary>
    private TradeEventArgs _trade;
    /// <summary>
    /// Set when a submit handler runs and cleared in LateUpdate. This blocks a second apply in the
    /// same frame when both the input's own submit and Update's focus-loss check call the handler.
    /// </summary>
    private bool _creditsInputSubmitCalled;
    private bool _blackDollarsInputWasSubmitCalled;
    /// <summary>
    /// Captured in OnAwake and restored in OnHide, because a trade event raises the panel to
    /// UIPanel.nextUnusedDepth.
    /// </summary>
    private int _initialPanelDepth;

    #endregion

    #region Protected Methods

    /// <summary>
    /// Needs exactly one argument, the ClientPlayer to trade with. Any other count throws
    /// ArgumentException, and an argument of another type fails the cast.
    /// </summary>
    protected override bool ProcessArgs(object[] args)
    {
        if (args.Length != 1)
        {
            throw new System.ArgumentException("Expected args length is 1.");
        }

        RequestNewTradeInternal((ClientPlayer)args[0]);

        return true;
    }

    /// <summary>
    /// The local player is side A and the target is side B, and the trade starts as not final. Card
    /// edits stay off the trade until AcceptTrade copies them back.
    /// </summary>
    private void RequestNewTradeInternal(ClientPlayer target)
    {
        _trade = new TradeEventArgs(TheInfiniteBlack.Unity.TibProxy.gameState);
        _trade.A.Player = TheInfiniteBlack.Unity.TibProxy.gameState.MyPlayer;
        _trade.B.Player = target;
        _trade.IsFinal = false;

        myOfferCard.tradeComponent = _trade.MyOffer.Copy();
        theirOfferCard.tradeComponent = _trade.TheirOffer;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Copies the card values into the offer before sending. The card edits a copy of the offer,
    /// so any change clears IsFinal, and an edited offer is sent as a fresh proposal rather than a
    /// final acceptance of the old terms.
    /// </summary>
    public void AcceptTrade()
    {
        // Only fields that differ from the card are written, and each one clears IsFinal. If
        // nothing changed, IsFinal keeps the value from the last trade event. For example, credits
        // received as 500 and left at 500 keep IsFinal as received; changing them to 600 sends
        // IsFinal false.
        if (_trade.MyOffer.BlackDollars != myOfferCard.blackDollars)
        {
            _trade.MyOffer.BlackDollars = myOfferCard.blackDollars;
            _trade.IsFinal = false;
        }

        if (_trade.MyOffer.Credits != myOfferCard.credits)
        {
            _trade.MyOffer.Credits = myOfferCard.credits;
            _trade.IsFinal = false;
        }

        if (_trade.MyOffer.Item != myOfferCard.item)
        {
            _trade.MyOffer.Item = myOfferCard.item;
            _trade.IsFinal = false;
        }

        // After sending, the dialog closes. The next trade event from the other side reopens it
        // through TibProxy_onTradeEvent.
        INetworkData networkMsg = _trade.Serialize();
        TheInfiniteBlack.Unity.TibProxy.gameState.Net.Send(networkMsg);

        Hide();
    }

    public void CancelTrade()
    {
        // _trade can be null here if no trade was set up or a failure already cleared it. In that
        // case the dialog only hides.
        if (null != _trade)
        {
            _trade.Cancel();
        }

        Hide();
    }

    public void SelectItemFromInventory()
    {
        // When the popup closes, the chosen item is stored on myOfferCard by SetMyOfferItem. The
        // popup gets its item list from CurrentInventoryItems.
        ItemSelectPopup popup = TheInfiniteBlack.Unity.UI.DialogManager.ShowDialogAsPopup<ItemSelectPopup>();
        popup.onClosePopupAction = SetMyOfferItem;
        popup.onGetItemList = CurrentInventoryItems;
    }

    public void OnMyOfferedCreditsSubmit()
    {
        if (_creditsInputSubmitCalled)
        {
            return;
        }

        _creditsInputSubmitCalled = true;

        try
        {
            int value;
            // Text that is not a valid int becomes 0, such as "", "abc" or digits beyond int
            // range. "1500" gives 1500 and "-5" gives -5.
            if (!int.TryParse(creditsInput.value, out value))
            {
                value = 0;
            }
            SetMyOfferCreditsAmount(value);
        }
        catch (System.FormatException)
        {
            TheInfiniteBlack.Unity.Extensions.LogW(this, string.Format("Could not convert credit amount to string"));
        }
        catch (System.OverflowException)
        {
            TheInfiniteBlack.Unity.Extensions.LogW(this, string.Format("Could not convert credit amount to string"));
        }

        // Deselecting lets Update switch the background off. If Update runs later in the same
        // frame, the flag stops it from applying the value again.
        if (creditsInput.isSelected)
        {
            creditsInput.isSelected = false;
        }
    }

    /// <summary>
    /// Works like the credits handler, except that the black-dollar input is not deselected
    /// afterward.
    /// </summary>
    public void OnMyOfferedBlackDollarsSubmit()
    {
        if (_blackDollarsInputWasSubmitCalled)
        {
            return;
        }

        _blackDollarsInputWasSubmitCalled = true;

        try
        {
            int value;
            if (!int.TryParse(blackDollarsInput.value, out value))
            {
                value = 0;
            }
            SetMyOfferBlackDollarsAmount(value);
        }
        catch (System.FormatException)
        {
            TheInfiniteBlack.Unity.Extensions.LogW(this, string.Format("Could not convert credit amount to string"));
        }
        catch (System.OverflowException)
        {
            TheInfiniteBlack.Unity.Extensions.LogW(this, string.Format("Could not convert credit amount to string"));
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// These setters change only the card. The trade itself takes the values when AcceptTrade
    /// compares and copies them.
    /// </summary>
    private void SetMyOfferCreditsAmount(int credits)
    {
        this.myOfferCard.credits = credits;
    }

    private void SetMyOfferBlackDollarsAmount(int blackDollars)
    {
        this.myOfferCard.blackDollars = blackDollars;
    }

    private void SetMyOfferItem(TheInfiniteBlack.Library.Items.EquipmentItem item)
    {
        this.myOfferCard.item = item;
    }

    #endregion

    #region Overrides

    protected override void OnInitialize()
    {
        base.OnInitialize();
        // Removing each handler before adding it keeps one subscription per handler, even if
        // initialization runs more than once.
        TheInfiniteBlack.Unity.TibProxy.Instance.onTradeEvent -= TibProxy_onTradeEvent;
        TheInfiniteBlack.Unity.TibProxy.Instance.onTradeEvent += TibProxy_onTradeEvent;
        TheInfiniteBlack.Unity.TibProxy.Instance.onTradeFailedEvent -= TibProxy_onTradeFailedEvent;
        TheInfiniteBlack.Unity.TibProxy.Instance.onTradeFailedEvent += TibProxy_onTradeFailedEvent;
    }

    protected override void OnHide()
    {
        base.OnHide();
        ResetState();
        // Restores the depth captured in OnAwake, undoing the raise done by TibProxy_onTradeEvent.
        panel.depth = _initialPanelDepth;

        itemSelectButtonRoot.SetActive(true);
        selectedItemRoot.SetActive(false);
    }

    protected override void OnCleanup()
    {
        base.OnCleanup();
        // Removes both subscriptions added in OnInitialize.
        TheInfiniteBlack.Unity.TibProxy.Instance.onTradeEvent -= TibProxy_onTradeEvent;
        TheInfiniteBlack.Unity.TibProxy.Instance.onTradeFailedEvent -= TibProxy_onTradeFailedEvent;
    }

    protected override void OnRegisterEventHandlers()
    {
    }

    protected override void OnUnRegisterEventHandlers()
    {
        // Only the trade-event handler is removed here. The failure handler stays subscribed until
        // OnCleanup.
        TheInfiniteBlack.Unity.TibProxy.Instance.onTradeEvent -= TibProxy_onTradeEvent;
    }

    #endregion

    #region Event Handlers

    private void Update()
    {
        // The check must come before the background update below. At that point the background
        // still shows last frame's focus, so enabled plus unselected means focus was just lost,
        // and the typed value is committed.
        if (!creditsInput.isSelected && creditsInputBackground.enabled)
        {
            OnMyOfferedCreditsSubmit();
        }

        if (!blackDollarsInput.isSelected && blackDollarsInputBackground.enabled)
        {
            OnMyOfferedBlackDollarsSubmit();
        }

        creditsInputBackground.enabled = creditsInput.isSelected;
        blackDollarsInputBackground.enabled = blackDollarsInput.isSelected;

        // With no trade or no item on the card, the item select button shows; otherwise the chosen
        // item shows.
        if (_trade == null || myOfferCard.item == null)
        {
            NGUITools.SetActiveSelf(selectedItemRoot, false);
            NGUITools.SetActiveSelf(itemSelectButtonRoot, true);
        }
        else
        {
            NGUITools.SetActiveSelf(itemSelectButtonRoot, false);
            NGUITools.SetActiveSelf(selectedItemRoot, true);
        }
    }

    private void LateUpdate()
    {
        // Runs after every Update in the frame, so the next frame can submit each input again.
        _creditsInputSubmitCalled = false;
        _blackDollarsInputWasSubmitCalled = false;
    }

    /// <summary>
    /// Handles the <see cref="E:TibProxy_onTradeEvent" /> event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="TradeEventArgs"/> instance containing the event data.</param>
    private void TibProxy_onTradeEvent(object sender, TradeEventArgs e)
    {
        // The incoming trade replaces the current one, and myOfferCard is rebuilt from its
        // MyOffer. Any unsent edits on the card are dropped.
        _trade = e;
        myOfferCard.tradeComponent = _trade.MyOffer.Copy();
        theirOfferCard.tradeComponent = _trade.TheirOffer;

        if (null != _trade.TheirOffer)
        {
            theirOfferCard.tradeComponent = _trade.TheirOffer;
        }

        // Puts this panel at the next unused depth so it draws above the others. OnHide puts the
        // depth back.
        panel.depth = UIPanel.nextUnusedDepth;
        TheInfiniteBlack.Unity.UI.DialogManager.ShowingDialog(this, false);
        OnShow();
    }

    private void TibProxy_onTradeFailedEvent(object sender, TradeFailedEventArgs e)
    {
        // A failed trade clears the trade and both cards, then closes the dialog.
        _trade = null;
        myOfferCard.tradeComponent = null;
        theirOfferCard.tradeComponent = null;
        Hide();
    }

    #endregion

    #region State Management

    protected override void OnAwake()
    {
        base.OnAwake();
        // Saved before any trade event changes the depth.
        _initialPanelDepth = panel.depth;
        ResetState();
    }

    private void ResetState()
    {
        _trade = null;
        myOfferCard.tradeComponent = null;
        theirOfferCard.tradeComponent = null;
        // Both inputs go back to "0" so a reopened dialog does not show the previous amounts.
        creditsInput.value = "0";
        creditsInput.defaultText = "Credits To Trade";
        blackDollarsInput.value = "0";
        blackDollarsInput.defaultText = "BlackDollars To Trade";
    }

    #endregion

    /// <summary>
    /// Gets the <code>List</code> of the current player's inventory items. If the player does not have a ship a new empty <code>List</code> is returned.
    /// </summary>
    /// <returns>A <code>List</code> containing the player's inventory items.</returns>
    private static System.Collections.Generic.List<TheInfiniteBlack.Library.Items.EquipmentItem> CurrentInventoryItems()
    {
        UnityEngine.Debug.Log("TradeDialog.CurrentInventoryItems");
        // A missing game state is handled the same way as having no ship.
        if (TheInfiniteBlack.Unity.TibProxy.gameState == null || TheInfiniteBlack.Unity.TibProxy.gameState.MyShip == null)
        {
            return new System.Collections.Generic.List<TheInfiniteBlack.Library.Items.EquipmentItem>();
        }
        else
        {
            return TheInfiniteBlack.Unity.TibProxy.gameState.MyShip.Inventory;
        }
    }
}
