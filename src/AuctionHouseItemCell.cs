/*
 * Implements a pooled scroll-view cell that shows one ClientAuction and passes button clicks on to
 * it. OnSpawned records the frame, clears the labels and disables every child widget except the
 * root. It also starts a coroutine that polls each frame until the item icon loads. LateUpdate on
 * the next frame re-lays out the labels and re-enables all widgets. Update rebuilds the action bar
 * every frame from the auction's state and then runs an optional callback. UpdateActionBar reads
 * auction with no null check, so auction has to be assigned before the first Update after a spawn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Unity.UI;
using TheInfiniteBlack.Unity;

[RequireComponent(typeof(UIWidget))]
public class AuctionHouseItemCell : MonoBehaviour, IScrollViewCell {
    public UITexture itemIcon;
    public UILabel title;
    public UILabel subTitle;
    public UILabel description;
    public UILabel itemPros;
    public UILabel itemCons;
    public UILabel equipPoints;
    public UILabel durability;
    public UILabel auctionDetails;
    public UIToggle watchToggle;
    public UIGrid actionBarGrid;
    public SBUIButton cancel;
    public SBUIButton bid;
    public SBUIButton buyoutCredits;
    public SBUIButton buyoutBlackDollars;
    public string resourcePath = "items";
    public int minHeight;

    /// <summary>
    /// Runs at the end of each Update, after the action bar is refreshed. OnDespawned clears it so
    /// a reused cell does not run the previous owner's callback.
    /// </summary>
    public EventDelegate.Callback onUpdateCallback;
	
    private UIWidget _widget;
    private UIWidget[] _widgets;
    /// <summary>
    /// Frame of the last OnSpawned. LateUpdate does its re-enable pass only on the frame right
    /// after this one.
    /// </summary>
    private int _spawnedFrame;
	
    public ClientAuction auction { get; set; }
	
    /// <summary>
    /// Looks up the widget lazily because this can be read or written before Awake has cached it.
    /// </summary>
    public int width {
	    get { 
		    if (_widget == null) {
			    _widget = GetComponent<UIWidget>();
		    }
		    return _widget.width;
	    }
	    set {
		    if (_widget == null) {
			    _widget = GetComponent<UIWidget>();
		    }
		    _widget.width = value;
	    }
    }
    public int height {
	    get { 
		    if (_widget == null) {
			    _widget = GetComponent<UIWidget>();
		    }
		    return _widget.height;
	    }
	    set {
		    if (_widget == null) {
			    _widget = GetComponent<UIWidget>();
		    }
		    _widget.height = value;
	    }
    }
    public Vector3 extents {
        get { return new Vector3(_widget.width * 0.05f, _widget.height * 0.5f, 0.0f); }
    }

    /// <summary>
    /// UIToggle.current is the toggle whose change is being reported. Events from any other toggle
    /// are ignored. The auction is written only when the value actually differs, so syncing the
    /// toggle to the auction's state does not echo back as a change.
    /// </summary>
    public void OnToggleWatch() {
        if (auction == null)
        {
            return;
        }
		
	    if (UIToggle.current == null || UIToggle.current != watchToggle) {
		    return;
	    }
		
	    if (UIToggle.current.value == auction.IsWatched) {
		    return;
	    }
		
	    auction.IsWatched = UIToggle.current.value;
    }
    public void OnItemDetailsClicked() {
        DialogManager.ShowDialog<ItemDetailsPopup>(auction.Item);
    }
    public void OnCancelAuction() {
        auction.DoCancel();
    }
    public void OnBid() {
        auction.DoBid();
    }
    public void OnBuyoutCredits() {
        auction.DoBuyout(CurrencyType.Credits);
    }
    /// <summary>
    /// Checks the bank balance locally before sending anything. If the balance is short, it shows a
    /// popup with the price using group separators, so a price of 12345 displays as "12,345".
    /// Otherwise it requests the buyout.
    /// </summary>
    public void OnBuyoutBlackDollars() {
        if (TibProxy.gameState.Bank.BlackDollars < auction.BuyoutBlackDollars) {
            BlackDollarPopupDialog popup = DialogManager.ShowDialogAsPopup<BlackDollarPopupDialog>();
            popup.messageText.text = string.Format("That requires {0:##,###} BlackDollars!", auction.BuyoutBlackDollars);
        }
        else {
            auction.DoBuyout(CurrencyType.BlackDollars);
        }
    }
    /// <summary>
    /// The label fields are optional inspector references, which is why each one is null-checked.
    /// Clearing auction here makes LoadItemTexture wait until a new auction is assigned.
    /// </summary>
    public void ResetVisuals() {
        auction = null;

        if (itemIcon) {
            itemIcon.mainTexture = null;
        }
        if (title) {
            title.text = string.Empty;
        }
        if (subTitle) {
            subTitle.text = string.Empty;
        }
        if (description) {
            description.text = string.Empty;
        }
        if (itemPros) {
            itemPros.text = string.Empty;
        }
        if (itemCons) {
            itemCons.text = string.Empty;
        }
        if (equipPoints) {
            equipPoints.text = string.Empty;
        }
        if (durability) {
            durability.text = string.Empty;
        }
        if (auctionDetails) {
            auctionDetails.text = string.Empty;
        }
        // Keeps the root widget drawn but marked dirty, and disables every child so stale content
        // is not drawn until LateUpdate turns it back on.
        for (int i = 0; i < _widgets.Length; ++i) {
            if (_widgets[i] == _widget) {
                _widget.MarkAsChanged();
            }
            else {
                _widgets[i].enabled = false;
            }
        }
    }
    /// <summary>
    /// The auction's owner (CanCancel) sees only the cancel button. Everyone else sees bid and both
    /// buyout buttons. The activeSelf checks avoid calling SetActive every frame when nothing has
    /// changed.
    /// </summary>
    private void UpdateActionBar() {
        if (auction.CanCancel) {
            if(!cancel.gameObject.activeSelf) {
                cancel.gameObject.SetActive(true);
            }
            if (bid.gameObject.activeSelf) {
                bid.gameObject.SetActive(false);
            }
            if (buyoutCredits.gameObject.activeSelf) {
                buyoutCredits.gameObject.SetActive(false);
            }
            if (buyoutBlackDollars.gameObject.activeSelf) {
                buyoutBlackDollars.gameObject.SetActive(false);
            }
        }
        else {
            if(cancel.gameObject.activeSelf) {
                cancel.gameObject.SetActive(false);
            }
            if (!bid.gameObject.activeSelf) {
                bid.gameObject.SetActive(true);
            }
            if (!buyoutCredits.gameObject.activeSelf) {
                buyoutCredits.gameObject.SetActive(true);
            }
            if (!buyoutBlackDollars.gameObject.activeSelf) {
                buyoutBlackDollars.gameObject.SetActive(true);
            }
            bid.isEnabled = auction.CanBid;
            buyoutCredits.isEnabled = auction.CanBuyout(CurrencyType.Credits);
			
            // The BlackDollars buyout is disabled only when the auction has no BlackDollar price.
            // When a price exists but CanBuyout is false, the button stays enabled, so a click
            // reaches OnBuyoutBlackDollars and can show the shortfall popup.
            if (auction.CanBuyout(CurrencyType.BlackDollars)) {
                buyoutBlackDollars.isEnabled = true;
            }
            else if (auction.BuyoutBlackDollars <= 0) {
                buyoutBlackDollars.isEnabled = false;
            }
            else {
                buyoutBlackDollars.isEnabled = true;
            }

            if (auction.CanBuyout(CurrencyType.BlackDollars)) {
                NGUITools.SetActiveSelf(buyoutBlackDollars.gameObject, auction.CanBuyout(CurrencyType.BlackDollars));
            }

        }
        // Re-packs the grid after buttons are shown or hidden, so the visible ones sit next to
        // each other.
        actionBarGrid.Reposition();
    }
	
    /// <summary>
    /// Waits for the end of each frame and stops once the icon has a texture. Frames with no
    /// auction or item are skipped, so the auction can be assigned after spawning. The texture
    /// loads synchronously from "resourcePath/Icon". A failed load is logged and retried on the
    /// next frame, until OnDespawned stops the coroutine.
    /// </summary>
    IEnumerator LoadItemTexture() {
        while (itemIcon.mainTexture == null) {
            yield return new WaitForEndOfFrame();
            if (auction == null || auction.Item == null)
            {
                continue;
            }

            var fileName = string.Format("{0}/{1}", resourcePath, auction.Item.Icon);
            Texture2D tex = Resources.Load<Texture2D>(fileName);
            if (tex == null) {
                Debug.Log(string.Format("did not load {0}", fileName));
                continue;
            }
            itemIcon.mainTexture = tex;
        }
    }

    /// <summary>
    /// Passing true includes widgets under inactive children, so the enable and disable passes
    /// reach all of them.
    /// </summary>
    void Awake() {
        _widget = GetComponent<UIWidget>();
        _widgets = GetComponentsInChildren<UIWidget>(true);
    }
    void Update() {
        UpdateActionBar();
        if(onUpdateCallback != null) {
            onUpdateCallback();
        }
    }

    /// <summary>
    /// Runs its body on one frame only. A cell spawned on frame 100 is re-enabled in LateUpdate of
    /// frame 101. ProcessText lays out each label before it becomes visible again.
    /// </summary>
    void LateUpdate() {
        if (_spawnedFrame != Time.frameCount - 1) {
            return;
        }

        for (int i = 0; i < _widgets.Length; ++i) {
            var label = _widgets[i] as UILabel;
            if (label != null) {
                label.ProcessText();
            }
            _widgets[i].MarkAsChanged();
            _widgets[i].enabled = true;
        }
    }

    /// <summary>
    /// Records the frame before clearing, so the next LateUpdate can tell that this is a fresh
    /// spawn. The texture coroutine starts after ResetVisuals has nulled the icon, so its loop
    /// actually runs.
    /// </summary>
    void OnSpawned() {
        _spawnedFrame = Time.frameCount;
        ResetVisuals();
        StartCoroutine(LoadItemTexture());
    }

    /// <summary>
    /// Stops the icon poller first so it cannot assign a texture to a cell that is back in the
    /// pool. The cell then shrinks back to minHeight.
    /// </summary>
    void OnDespawned() {
        StopAllCoroutines();

        height = minHeight;
        ResetVisuals();
        onUpdateCallback = null;
        for (int i = 0; i < _widgets.Length; ++i) {
            if (_widgets[i] == _widget) {
                _widget.MarkAsChanged();
            }
            else {
                _widgets[i].enabled = false;
            }
        }
    }
}
