/*
 * Runs the auction house dialog, which has two views, an item listing and a filter panel, shown
 * one at a time through _currentView. The dialog context carries the active IAuctionFilter, and
 * every OnShow resets it to MyWatchListFilter and opens the listing. TypeRarityFilter narrows
 * results to one item type and rarity and requests that page from the game state.
 */
using System.Collections;
using System.Linq;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using TheInfiniteBlack.Library.Items;

using UnityEngine;

public   class   AuctionHouseDialogContext : DialogContextBase<AuctionHouseDialog>
{
  public AuctionHouseDialogContext(AuctionHouseDialog dlg) : base(dlg)
  {}

  public   ItemRarity  rarity                         { get; set; }
  public   ItemType    type                           { get; set; }

  public   IAuctionFilter    filter                   { get; set; }

  public   override  void   Reset(){}
}

public class AuctionHouseDialog : DialogBase<AuctionHouseDialogContext>
{
    #region Editor

    public DialogViewBase  itemListingView;
    public DialogViewBase  auctionFilterView;
    public UILabel         title;
    public UILabel         subTitle;

    #endregion

    /// <summary>
    /// Holds the view shown last; each Show method hides it before switching, so only one view is
    /// shown at a time.
    /// </summary>
    private  DialogViewBase  _currentView;
    
    #region Methods

    public   void   ShowFilterView()
    {
        if(_currentView != null)
        {
            _currentView.Hide();            
        }

        _currentView                      = auctionFilterView;
        _currentView.Show();
    }
    public   void   ShowFilteredItemListing()
    {
        if (_currentView != null)
        {
            _currentView.Hide();
        }

        _currentView = itemListingView;
        _currentView.Show();
    }

    #endregion

    #region Override Methods

    protected override AuctionHouseDialogContext CreateContext()
    {
      return new AuctionHouseDialogContext(this);
    }

    protected  override   void    OnUnRegisterEventHandlers()
    {
      
    }

    protected  override   void    OnAwake()
    {
        base.OnAwake();
        // Both views start inactive so that neither appears until OnShow or a Show method picks
        // one.
        NGUITools.SetActiveSelf(itemListingView.gameObject, false);
        NGUITools.SetActiveSelf(auctionFilterView.gameObject, false);
    }

    protected  override   void    OnShow()
    {
        base.OnShow();
        auctionFilterView.Hide();
        // Every reopen starts again on the watch-list filter and discards any filter chosen before
        // the dialog was hidden.
        context.filter = new MyWatchListFilter();
        ShowFilteredItemListing();
    }

    protected  override   void    OnHide()
    {
        base.OnHide();
        auctionFilterView.Hide();
        itemListingView.Hide();
    }

    #endregion
}

public class TypeRarityFilter : IAuctionFilter
{
    #region Accessors & Mutators

    public   ItemRarity                              rarity    {get;set;}
    public   ItemType                                  type    {get;set;}

    /// <summary>
    /// Wraps the rarity name and type name in the rarity's markup and a closing [-], then passes
    /// the builder to Markup.GetNGUI. Artifacts and collectibles stay singular, and every other
    /// type gets an "s".
    /// </summary>
    public   string                        formattedName
    {
        get
        {
            var sb = new System.Text.StringBuilder();

            sb.Append(rarity.GetMarkup());
            sb.Append(rarity.Name());
            switch (type)
            {
                case ItemType.Artifact:
                case ItemType.Collectible:
                    sb.AppendFormat(" {0}", type.Name());
                    break;
                default:
                    sb.AppendFormat(" {0}s", type.Name());
                    break;
                
            }
            
            sb.Append("[-]");
            Markup.GetNGUI(sb);
            return sb.ToString();
        }
    }

    #endregion

    public TypeRarityFilter()
    {
        
    }

    /// <summary>
    /// An unset rarity or type returns an empty list without sending a request. Otherwise the page
    /// is requested and TibProxy.gameState.Auctions is filtered instead of the auctions argument.
    /// Where is lazy, so Auctions is read when the result is enumerated, not when this method
    /// returns.
    /// </summary>
    public   System.Collections.Generic.IEnumerable<ClientAuction>    GetFilteredAuctions(System.Collections.Generic.IEnumerable<ClientAuction> auctions)
    {
        if (rarity == ItemRarity.Invalid || type == ItemType.Invalid)
        {
            return new System.Collections.Generic.List<ClientAuction>(1);
        }
        TibProxy.gameState.DoAuctionRequestPage(type, rarity);

        return TibProxy.gameState.Auctions.Values.Where(a => a.Item.Type == type && a.Item.Rarity == rarity);
    }

    #region Methods

    /// <summary>
    /// After a reset, GetFilteredAuctions returns an empty list until both values are set again.
    /// </summary>
    public   void   ResetFilter()
    {
        rarity  = ItemRarity.Invalid;
        type    = ItemType.Invalid;
    }
    #endregion
}
