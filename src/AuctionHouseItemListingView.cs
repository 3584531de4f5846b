/*
 * Dialog page for the filtered auction listing. OnInitialize creates a single listing context and
 * hands it to the item listing, and Start links that context to the shared dialog context and to
 * the pooled listing. Buttons swap the dialog context's filter for the watch list or the player's
 * own auctions, and the sort toggles set the context's sort order. Showing writes the filter's
 * name into the dialog subtitle and syncs the toggles, while hiding clears the subtitle and
 * listing and unloads unused assets.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class AuctionHouseItemListingView : DialogViewBase<AuctionHouseDialogContext>
{
    public AuctionHouseItemListingScrollView itemListing;
    public AuctionHousePooledItemScrollView pooledItemListing;

    AuctionHouseItemListingScrollViewContext _scrollViewContext;

    public UIToggle alphaSortToggle;
    public UIToggle timeSortToggle;

    public void OpenFilterView()
    {
        if(itemListing != null)
        {
            itemListing.Clear();    
        }

        mDialogContext.dialog.ShowFilterView();
    }

    public void ShowMyWatchList()
    {
        // Clearing first makes the next UpdateListing do a fresh staged build for the new filter
        // instead of comparing against the old cards.
        if(itemListing != null)
        {
            itemListing.Clear();
        }

        // This is the same object as mDialogContext after Start, so the listing context picks up
        // the new filter by reference comparison on its next read.
        _scrollViewContext.dialogContext.filter = new MyWatchListFilter();
        mDialogContext.dialog.subTitle.text = mDialogContext.filter.formattedName;
    }

    public void ShowMyAuctions()
    {
        if(itemListing != null)
        {
            itemListing.Clear();
        }

        _scrollViewContext.dialogContext.filter = new ClientPlayerAuctionsFilter(TibProxy.gameState.MyPlayer, ClientPlayerAuctionsFilter.AuctionRole.Owner);
        mDialogContext.dialog.subTitle.text = mDialogContext.filter.formattedName;
    }

    public void OnSortOrderChanged()
    {
        // UIToggle.current is the toggle raising the event; only a toggle switching on changes the
        // order, so events from a toggle switching off are ignored.
        if(UIToggle.current == alphaSortToggle && UIToggle.current.value)
        {
            _scrollViewContext.sortOrder = AuctionHouseItemListingScrollViewContext.AuctionListingSortOrder.Alphabetical;    
        }
        else if(UIToggle.current == timeSortToggle && UIToggle.current.value)
        {
            _scrollViewContext.sortOrder = AuctionHouseItemListingScrollViewContext.AuctionListingSortOrder.TimeRemaining;
        }
    }

    protected void Start()
    {
        _scrollViewContext.dialogContext = mDialogContext;
        pooledItemListing.scrollViewContext = _scrollViewContext;
    }

    protected override void OnShow()
    {
        mDialogContext.dialog.subTitle.text = mDialogContext.filter.formattedName;

        if(_scrollViewContext.sortOrder == AuctionHouseItemListingScrollViewContext.AuctionListingSortOrder.Alphabetical)
        {
            alphaSortToggle.value = true;    
        }

        if(_scrollViewContext.sortOrder == AuctionHouseItemListingScrollViewContext.AuctionListingSortOrder.TimeRemaining)
        {
            timeSortToggle.value = true;    
        }
    }

    protected override void OnHide()
    {
        base.OnHide();
        mDialogContext.dialog.subTitle.text = string.Empty;

        if(itemListing != null)
        {
            itemListing.Clear();    
        }

        // Lets textures the cards loaded through Resources.Load be released once nothing
        // references them.
        Resources.UnloadUnusedAssets();
    }

    protected override void OnInitialize()
    {
        _scrollViewContext = new AuctionHouseItemListingScrollViewContext();

        if(itemListing != null)
        {
            itemListing.context = _scrollViewContext;    
        }

        mDialogContext.dialog.subTitle.text = string.Empty;
    }
}
