/*
 * Bundles the purchase processor, order manager and store behind IInAppPurchasingContext and
 * starts store purchases for the current player. TryPurchase checks that the store has finished
 * initializing, then passes the product id to the store with purchaserName as the payload.
 * purchaserName reads the logged-in player's name and remembers the last non-empty one, so it can
 * still return that name after the game state no longer has a player.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;

public class InAppPurchasingContext : IInAppPurchasingContext
{
    
    public InAppPurchasingContext( IIapOrderManager iapManager, IPurchaseProcessor iapProcessor, IStoreInterface iapStore )
    {
        this.iapManager = iapManager;
        this.iapProcessor = iapProcessor;
        this.iapStore = iapStore;
    }

    /// <summary>
    /// Leaves iapStore null; isValid still reports true when the manager and processor are given.
    /// </summary>
    public InAppPurchasingContext(IIapOrderManager iapManager, IPurchaseProcessor iapProcessor )
    {
        this.iapManager = iapManager;
        this.iapProcessor = iapProcessor;
    }

    private string _lastNameUsed;


    public IPurchaseProcessor iapProcessor { get; private set; }
    public IIapOrderManager iapManager { get; private set; }
    public IStoreInterface iapStore { get; private set; }
    public virtual string purchaserName
    {
        get
        {
            if(TibProxy.gameState != null && 
                TibProxy.gameState.MyPlayer != null &&
                !string.IsNullOrEmpty(TibProxy.gameState.MyPlayer.Name))
            {
                this._lastNameUsed = TibProxy.gameState.MyPlayer.Name;
                return TibProxy.gameState.MyPlayer.Name;
            }
            else
            {
                // With no current name, returns the remembered one, or an empty string if no name
                // has been read yet.
                return !string.IsNullOrEmpty(this._lastNameUsed)?this._lastNameUsed : string.Empty;
            }
        }
    }
    
    public bool isValid
    {
        get
        {
            return null != iapProcessor && null != iapManager;
        }
    }

    public bool isBillingInitialized
    {
        get
        {
            return isValid && iapStore.IsInitialized;
        }
    }

    public void TryPurchase( string productId )
    {
        if(!iapStore.IsInitialized)
        {
            Log.D(this, "TryPurchase", "Purchasing system is not initialized");
            return;
        }

        iapStore.InitiatePurchase(productId, purchaserName);
    }
}
