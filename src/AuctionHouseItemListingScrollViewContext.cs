/*
 * Supplies the auction listing with the game state's auctions, passed through the dialog context's
 * current filter and sorted by name or by time remaining, then name. It notices a new filter
 * object on the dialog context, or a new sort order, and reports either through hasChanged, which
 * clears itself when read.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using System.Collections.Generic;
using TheInfiniteBlack.Unity;
using System.Linq;

public class AuctionHouseItemListingScrollViewContext : IGeneralScrollViewContext<ClientAuction>
{
    public enum AuctionListingSortOrder
    {
        Alphabetical,
        TimeRemaining
    }

    IAuctionFilter _filter;
    AuctionListingSortOrder _sortOrder;
    AuctionHouseDialogContext _dialogContext;
    bool _hasChanged;

    /// <summary>
    /// Replacement is detected only when this getter runs (filter or items being read): a different
    /// object on the dialog context, compared by reference, is adopted and raises the change flag.
    /// </summary>
    public IAuctionFilter filter
    {
        get
        {
            if(_filter == _dialogContext.filter)
            {
                return _filter;
            }

            // Filter changed
            _filter = _dialogContext.filter;
            hasChanged = true;
            return _filter;
        }
    }

    public AuctionListingSortOrder sortOrder
    {
        get { return _sortOrder; }
        set
        {
            if(_sortOrder == value)
            {
                return;
            }

            _sortOrder = value;
            hasChanged = true;
        }
    }

    /// <summary>
    /// Assigning adopts the dialog's current filter directly and always raises the change flag.
    /// </summary>
    public AuctionHouseDialogContext dialogContext
    {
        get { return _dialogContext; }
        set
        {
            _dialogContext = value;
            _filter = _dialogContext.filter;
            hasChanged = true;
        }
    }

    /// <summary>
    /// Read-once flag: after a change the first read returns true and clears it, so the next read
    /// returns false.
    /// </summary>
    public bool hasChanged
    {
        get
        {
            if(_hasChanged)
            {
                _hasChanged = false;
                return true;
            }

            return _hasChanged;   
        }

        private set
        {
            _hasChanged = value;
        }
    }

    public IEnumerable<ClientAuction> items
    {
        get
        {
            // With no filter, null is returned rather than an empty sequence.
            if(filter == null)
            {
            	Log.D(this, "IEnumerable<ClientAuction> items", "filter is null");
                return null;
            }

            // sort the items
            if(sortOrder == AuctionListingSortOrder.Alphabetical)
            {
                // OrderBy replaces any ordering the filter applied, and because it is stable,
                // auctions with equal names keep the filter's order.
                return filter.GetFilteredAuctions(TibProxy.gameState.Auctions.Values).OrderBy(a => a.Item.LongName);
            }

            // Soonest-ending first, with ties broken by item name.
            return filter.GetFilteredAuctions(TibProxy.gameState.Auctions.Values).OrderBy(a => a.Time.RemainingMS).ThenBy(a => a.Item.LongName);
        }
    }
}
