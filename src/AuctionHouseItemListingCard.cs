/*
 * Shows one ClientAuction as a pooled scroll-view card. InitializeCard binds the auction and fills
 * the text, and Refresh adds the icon, action buttons and final height. After that, Update polls
 * the auction's change counter each frame and redraws only the seller, price and time text and the
 * buttons when it moves. Button and toggle handlers pass straight through to the bound auction,
 * and children stay inactive while NGUI reports the widget not visible. The pool's OnSpawned and
 * OnDespawned hooks blank the labels, hide the buttons, reset the height and restore the object's
 * name, so a recycled card shows nothing of its last auction.
 */
using System.Text;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using System;

[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(UIDragScrollView))]
public class AuctionHouseItemListingCard : GeneralScrollViewCardBase
{
    public UITexture itemIcon;
    public string resourcePath = "items";
    public UILabel title;
    public UILabel subTitle;
    public UILabel description;
    public UILabel itemPros;
    public UILabel itemCons;
    public UILabel equipPoints;
    public UILabel durability;
    public UILabel auctionDetails;
    public UIToggle watchToggle;
    public SBUIButton cancel;
    public SBUIButton bid;
    public SBUIButton buyoutCredits;
    public SBUIButton buyoutBlackDollars;
    public UISprite borderSprite;
    public UIGrid actionBarGrid;
    /// <summary>
    /// Lower bound for the card height: UpdateLayout never sets the widget below it, and
    /// ResetVisualState returns to it.
    /// </summary>
    public int minHeight;

    UIWidget _widget;

    /// <summary>
    /// Gives -1 while no auction is bound, e.g. on a pooled card after OnDespawned.
    /// </summary>
    public int auctionId { get { return auction == null ? -1 : auction.ID; } }

    public ClientAuction auction { get; private set; }

    /// <summary>
    /// Object name the pool gave the card when spawned; InitializeCard renames the object after the
    /// item, and OnDespawned puts this name back.
    /// </summary>
    string _spawnedName;
    /// <summary>
    /// The auction's LastChangeFlagID at the last redraw, compared in Update; OnDespawned sets
    /// int.MinValue so the counter of the next bound auction differs.
    /// </summary>
    int _lastChangedId;
    /// <summary>
    /// While the seller name is still the placeholder, this and _ownerLastChangedId let Update
    /// redraw once the owner's change counter moves.
    /// </summary>
    bool _updateOwner;
    int _ownerLastChangedId;
    bool _widgetsAreVisible;
    Color _defaultBorderColor;

    /// <summary>
    /// Text is filled before UpdateLayout because layout measures the labels' new bounds; recording
    /// the counter last keeps Update from redrawing the same state again.
    /// </summary>
    public override void Refresh()
    {
        LoadItemTexture();
        UpdateVisuals();
        UpdateActionBar();
        UpdateLayout();
        _lastChangedId = auction.LastChangeFlagID;
    }

    // Called by UI
    public void OnToggleWatch()
    {
        // Registered on watchToggle.onChange in Awake; checking UIToggle.current drops events
        // raised by any other toggle.
        if(UIToggle.current == null ||
           UIToggle.current != watchToggle)
        {
            return;
        }

        // Skips the write when nothing differs, so setting the toggle from IsWatched in
        // InitializeCard cannot write the same value back to the auction.
        if(UIToggle.current.value == auction.IsWatched)
        {
            return;
        }

        this.LogD(string.Format("Setting Auction watch: {0}", UIToggle.current.value));
        auction.IsWatched = UIToggle.current.value;
    }

    public void OnItemDetailsClicked()
    {
        DialogManager.ShowDialog<ItemDetailsPopup>(auction.Item);
    }

    public void CancelAuction()
    {
        auction.DoCancel();
    }

    public void Bid()
    {
        auction.DoBid();
    }

    public void BuyoutCredits()
    {
        auction.DoBuyout(CurrencyType.Credits);
    }

    public void BuyoutBlackDollars()
    {
        auction.DoBuyout(CurrencyType.BlackDollars);
    }

    /// <summary>
    /// Fills text and height but not the icon or buttons; the scroll view calls Refresh right after
    /// this for those.
    /// </summary>
    public virtual void InitializeCard(ClientAuction clientAuction)
    {
        auction = clientAuction;
        name = auction.Item.LongName;
        watchToggle.value = auction.IsWatched;

        UpdateVisuals();
        UpdateLayout();
    }

    void UpdateVisuals()
    {
        StringBuilder titleSB = new StringBuilder(500);
        StringBuilder subTitleSB = new StringBuilder(500);
        StringBuilder descriptionSB = new StringBuilder(500);
        StringBuilder prosSB = new StringBuilder(500);
        StringBuilder consSB = new StringBuilder(500);

        // title: [rarity color] [item's name]
        auction.Item.AppendName(titleSB);
        Markup.GetNGUI(titleSB);
        title.text = titleSB.ToString();

        // sub-title: [rarity] [item's type]
        subTitleSB.Append(auction.Item.Rarity.GetMarkup());
        auction.Item.AppendSubTitle(subTitleSB);
        subTitleSB.Append("[-] ");
        Markup.GetNGUI(subTitleSB);
        subTitle.text = subTitleSB.ToString();

        // description: [item description]
        descriptionSB.Append("[d1f1ff]");
        auction.Item.AppendDescription(descriptionSB);
        descriptionSB.Append("[-]");
        description.text = descriptionSB.ToString();

        // pros: [item pros]
        // cons: [item cons]
        auction.Item.AppendProsAndCons(prosSB, consSB);
        // The color tags are inserted at the front only after AppendProsAndCons has filled both
        // builders in one call.
        prosSB.Insert(0, "[00ff00]");       // Green
        consSB.Insert(0, "[ff4400]");       // Red
        prosSB.Append("[-]");
        consSB.Append("[-]");
        itemPros.text = prosSB.ToString();
        itemCons.text = consSB.ToString();

        // equipPoints: [item.epCost]
        equipPoints.text = string.Format("{0}", auction.Item.EPCost);

        // durability: [item.Durability]
        durability.text = string.Format("{0}%", auction.Item.Durability);

        UpdateAuctionDetails();
    }

    /// <summary>
    /// Sizes the card to its taller text column. Labels are made pixel-perfect first so their
    /// bounds match the new text, then each column's height runs from the widget's top corner down
    /// past the pros or cons label. It also covers the details block, its bottom anchor offset and
    /// two 6-unit gaps.
    /// </summary>
    void UpdateLayout()
    {
        title.MakePixelPerfect();
        subTitle.MakePixelPerfect();
        description.MakePixelPerfect();
        itemPros.UpdateAnchors();
        itemCons.UpdateAnchors();
        itemPros.MakePixelPerfect();
        itemCons.MakePixelPerfect();
        auctionDetails.MakePixelPerfect();

        var auctionDetailBounds = auctionDetails.CalculateBounds(transform);
        var consBounds = itemCons.CalculateBounds(transform);
        var prosBounds = itemPros.CalculateBounds(transform);

        // Example: top at 0, cons bottom at -200, details 60 high, anchor 10 gives 0 - (-200 - 6 -
        // 60 - 10 - 6) = 282.
        int consHeight = Mathf.RoundToInt(_widget.localCorners[1].y - (consBounds.min.y - 6f - auctionDetailBounds.size.y - auctionDetails.bottomAnchor.absolute - 6f));
        int prosHeight = Mathf.RoundToInt(_widget.localCorners[1].y - (prosBounds.min.y - 6f - auctionDetailBounds.size.y - auctionDetails.bottomAnchor.absolute - 6f));

        int maxHeight = Math.Max(prosHeight, consHeight);
        _widget.height = Math.Max(minHeight, maxHeight);

        // After the height changes, every child widget is re-anchored against the new size.
        foreach(var widget in transform.GetComponentsInChildren<UIWidget>())
        {
            widget.MarkAsChanged();
            widget.UpdateAnchors();
        }
    }

    /// <summary>
    /// Rebuilds the details label; called from UpdateVisuals and again from Update when the auction
    /// or a pending seller changes.
    /// </summary>
    void UpdateAuctionDetails()
    {
        StringBuilder sb = new StringBuilder(500);

        // auctionDetails: [sellerName]
        if(auction.Owner.Name.Equals("Unknown?"))
        {
            sb.AppendFormat("Seller: -=fetching info=-\n");
            _ownerLastChangedId = auction.Owner.LastChangeFlagID;
            _updateOwner = true;
        }
        else
        {
            _updateOwner = false;
            sb.AppendFormat("Seller: {0}\n", auction.Owner.Name);
        }

        // auctionDetails: [buyoutCredits] and/or [buyoutBlackDollars]
        if(auction.BuyoutCredits == 0 && auction.BuyoutBlackDollars == 0)
        {
            sb.AppendLine("-= No Buyout =-");
        }
        else
        {
            if(auction.BuyoutCredits > 0)
            {
                // Custom format: 1234567 renders as "$1,234,567", and since # prints nothing for
                // zero, a zero amount renders as "$" alone.
                sb.AppendFormat("Credit Buyout: {0:$###,###,###}\n", auction.BuyoutCredits);
            }

            if(auction.BuyoutBlackDollars > 0)
            {
                sb.AppendFormat("BlackDollar Buyout: {0:###,###,###}\n", auction.BuyoutBlackDollars);
            }
        }

        // auctionDetails: [Next Bid]
        sb.AppendFormat("Next Bid: {0:$###,###,###}\n", auction.NextBid);

        // auctionDetails: [Time Remaining]
        TimeSpan timeRemaining = TimeSpan.FromMilliseconds(Convert.ToDouble(auction.Time.RemainingMS));
        if(timeRemaining.Days > 0)
        {
            sb.AppendFormat("{0}d {1}h {2}m Remaining", timeRemaining.Days, timeRemaining.Hours, timeRemaining.Minutes);
        }
        else if(timeRemaining.Hours > 0)
        {
            sb.AppendFormat("{0}h {1}m Remaining", timeRemaining.Hours, timeRemaining.Minutes);
        }
        else
        {
            sb.AppendFormat("{0}m Remaining", timeRemaining.Minutes);
        }

        auctionDetails.text = sb.ToString();
    }

    /// <summary>
    /// Each button is active only when the auction allows that action, and its state is switched
    /// only on a mismatch; the grid is re-laid out every call.
    /// </summary>
    void UpdateActionBar()
    {
        if(cancel.gameObject.activeSelf != auction.CanCancel)
        {
            NGUITools.SetActiveSelf(cancel.gameObject, auction.CanCancel);
        }

        if(bid.gameObject.activeSelf != auction.CanBid)
        {
            NGUITools.SetActiveSelf(bid.gameObject, auction.CanBid);
        }

        if(buyoutCredits.gameObject.activeSelf != auction.CanBuyout(CurrencyType.Credits))
        {
            NGUITools.SetActiveSelf(buyoutCredits.gameObject, auction.CanBuyout(CurrencyType.Credits));
        }

        if(buyoutBlackDollars.gameObject.activeSelf != auction.CanBuyout(CurrencyType.BlackDollars))
        {
            NGUITools.SetActiveSelf(buyoutBlackDollars.gameObject, auction.CanBuyout(CurrencyType.BlackDollars));
        }

        actionBarGrid.Reposition();
    }

    /// <summary>
    /// Leaves a recycled card blank and at minHeight with all four action buttons hidden until
    /// InitializeCard and Refresh fill it again.
    /// </summary>
    void ResetVisualState()
    {
        title.text = string.Empty;
        subTitle.text = string.Empty;
        description.text = string.Empty;
        itemPros.text = string.Empty;
        itemCons.text = string.Empty;
        equipPoints.text = string.Empty;
        durability.text = string.Empty;
        auctionDetails.text = string.Empty;
        _widget.height = minHeight;

        NGUITools.SetActiveSelf(cancel.gameObject, false);
        NGUITools.SetActiveSelf(bid.gameObject, false);
        NGUITools.SetActiveSelf(buyoutCredits.gameObject, false);
        NGUITools.SetActiveSelf(buyoutBlackDollars.gameObject, false);
    }

    /// <summary>
    /// Load the texture associated with the item's icon.
    /// </summary>
    protected void LoadItemTexture()
    {
        // Loads from a Resources path; e.g. resourcePath "items" and icon X give "items/X". On
        // failure, only a debug line is logged, and itemIcon keeps its previous texture.
        string resourceString = string.Format("{0}/{1}", resourcePath, auction.Item.Icon);

        var tex = Resources.Load<Texture2D>(resourceString);
        if(tex == null)
        {
            this.LogD(string.Format("did not load {0}", resourceString));
        }
        else
        {
            itemIcon.mainTexture = tex;
        }
    }

    /// <summary>
    /// Hides all children until Update sees the widget visible, and saves the prefab's border color
    /// for items that are not bind-on-equip.
    /// </summary>
    void Awake()
    {
        _widget = GetComponent<UIWidget>();
        EventDelegate.Add(watchToggle.onChange, OnToggleWatch);
        NGUITools.SetActiveChildren(gameObject, false);
        _widgetsAreVisible = false;
        _defaultBorderColor = borderSprite.color;
    }

    void Update()
    {
        // Unbound cards, not yet initialized or already despawned, do no work.
        if(auction == null)
        {
            return;
        }

        // Children are switched only when NGUI's visibility flag changes, not every frame.
        if (_widgetsAreVisible != _widget.isVisible)
        {
            NGUITools.SetActiveChildren(gameObject, _widget.isVisible);
            _widgetsAreVisible = _widget.isVisible;
        }

        // The border is reassigned every frame: red for bind-on-equip items, otherwise the color
        // saved in Awake.
        if (auction.Item.BindOnEquip)
        {
            borderSprite.color = Color.red;
        }
        else
        {
            borderSprite.color = _defaultBorderColor;
        }

        // Only the details and buttons redraw here; title, description, pros, cons and layout keep
        // what InitializeCard and Refresh set.
        if(_lastChangedId != auction.LastChangeFlagID || 
           (_updateOwner && _ownerLastChangedId != auction.Owner.LastChangeFlagID))
        {
            UpdateAuctionDetails();
            UpdateActionBar();
            _lastChangedId = auction.LastChangeFlagID;
        }
    }

    void OnSpawned()
    {
        ResetVisualState();
        _spawnedName = name;
    }

    void OnDespawned()
    {
        name = _spawnedName;
        _lastChangedId = int.MinValue;
        auction = null;
        ResetVisualState();
    }
}
