/*
 * Holds the state of an auction being created: the item, the proposed starting bid and buyout, and
 * a change flag the view can poll. Assigning an item seeds the bid at a tenth of its credit value
 * with no buyout. Every price change raises the flag. Reset drops the item and returns the flag to
 * false.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class CreateAuctionDialogContext : DialogContextBase<CreateAuctionDialog>
{
    EquipmentItem _item;
    bool _auctionHasChanged;
    int _auctionChangeLastFrameChecked;
    int _proposedBid;
    int _proposedBuyout;

    public CreateAuctionDialogContext(CreateAuctionDialog dlg) : base(dlg)
    {
    }

    public EquipmentItem item
    {
        get { return _item; }
        set
        {
            // Clearing sets the prices to int.MinValue as a no-value marker and drops the item.
            if (value == null)
            {
                _item = null;
                proposedBid = int.MinValue;
                proposedBuyout = int.MinValue;
                return;
            }

            _item = value;
            // This uses integer division, so an item worth 1,234 credits starts with a bid of 123.
            proposedBid = _item.ActualCreditValue / 10;
            proposedBuyout = 0;
            auctionHasChanged = true;
        }
    }

    public bool auctionHasChanged
    {
        get
        {
            // A change reads true for the rest of the frame it is first read in.
            if (_auctionHasChanged || _auctionChangeLastFrameChecked == Time.frameCount)
            {
                // Reset auction changed status
                _auctionChangeLastFrameChecked = Time.frameCount;
                _auctionHasChanged = false;
                return true;
            }

            return false;
        }
        private set { _auctionHasChanged = value; }
    }

    public int proposedBid
    {
        get { return _proposedBid; }
        set
        {
            _proposedBid = value;
            auctionHasChanged = true;
        }
    }

    public int proposedBuyout
    {
        get { return _proposedBuyout; }
        set
        {
            _proposedBuyout = value;
            auctionHasChanged = true;
        }
    }

    public bool buyoutSet
    {
        // A buyout of zero, or the int.MinValue left after the item is cleared, counts as no
        // buyout.
        get { return proposedBuyout > 0; }
    }

    public int postingFee
    {
        get
        {
            // int.MinValue marks that there is no item, matching the cleared prices.
            if (item == null)
                return int.MinValue;
            return item.AuctionPostCost;
        }
    }

    public override void Reset()
    {
        item = null;
        // Setting item to null raises the flag through the price setters, so the flag is cleared
        // afterwards. A frame of int.MinValue never matches Time.frameCount, so the flag reads
        // false until the next change.
        _auctionHasChanged = false;
        _auctionChangeLastFrameChecked = int.MinValue;
    }
}
