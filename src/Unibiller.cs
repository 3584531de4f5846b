/*
 * Connects Unity IAP to the game: Create checks its arguments, builds the store and wraps it in an
 * InAppPurchasingContext. The constructor adds each product's configuration to a purchasing
 * builder, records product names by biller id, lets the processor adjust the builder, hooks the
 * order manager's four callbacks and starts UnityPurchasing.Initialize. Unity IAP then calls back
 * asynchronously. OnInitialized stores the controller and extensions, which is what IsInitialized
 * tests, and purchase results are forwarded to the order manager's callbacks.
 */
using System;
using System.Collections.Generic;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using UnityEngine;
using UnityEngine.Purchasing;

public class Unibiller : IStoreListener, IStoreInterface
{
    private readonly Action<PurchaseEventArgs> OnProcessPurchaseCallback;
    private readonly Action<Product, PurchaseFailureReason> OnPurchaseFailedCallback;
    private readonly Action OnInitalizedCallback;
    private readonly Action<InitializationFailureReason> OnInitializeFailedCallback;
    


    private IStoreController _controller;
    private IExtensionProvider _extensions;
    
    // product Id, product name lookup
    readonly Dictionary<string, string> _productNameLookup = new Dictionary<string, string>(10);

    /// <summary>
    /// Private, so instances come only from Create; biller product ids must be unique because
    /// Dictionary.Add throws on a repeated key.
    /// </summary>
    Unibiller( IIapOrderManager iapManager, IPurchaseProcessor iapProcessor, IEnumerable<IProductInfo> products )
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        foreach (var p in products)
        {
            p.AddProductConfig(builder);
            _productNameLookup.Add(p.billerProductId, p.productName);
        }

        if (null != iapProcessor)
        {
            iapProcessor.ConfigureBuilder(builder);
        }

        // Readonly delegate fields can still be combined here because this is the constructor.
        OnInitalizedCallback += iapManager.OnInitalizedCallback;
        OnInitializeFailedCallback += iapManager.OnInitializeFailedCallback;
        OnProcessPurchaseCallback += iapManager.OnProcessPurchaseCallback;
        OnPurchaseFailedCallback += iapManager.OnPurchaseFailedCallback;
        
        // Returns before the store is ready; until OnInitialized runs, IsInitialized is false and
        // purchases are refused.
        UnityPurchasing.Initialize(this, builder); 
    }

    public static IInAppPurchasingContext Create(IIapOrderManager iapManager, IPurchaseProcessor iapProcessor,
        IEnumerable<IProductInfo> products )
    {
        if (null == iapManager || null == iapProcessor || null == products)
        {
            throw new Exception("Parameters are invalid.");
        }

        var store = new Unibiller(iapManager,iapProcessor, products);
        var context = new InAppPurchasingContext(iapManager, iapProcessor, store);

        return context;
    }

    public bool IsInitialized
    {
        get
        {
            return _controller != null && null != _extensions;
        }
    }

    public string GetProductName(string productId)
    {
        // Unknown ids are logged and give an empty name rather than an exception.
        if(!_productNameLookup.ContainsKey(productId))
        {
            ((TheInfiniteBlack.Library.ILogger)ClientLog.Instance).D(this, "GetProductName",
                "ProductId not found in productNameLookup: " + productId);

            return string.Empty;
        }

        return _productNameLookup[productId];
    }

    /// <summary>
    /// The payload goes to the store with the purchase, and the context sends the purchaser name.
    /// An uninitialized store or an unknown or unavailable product is only logged, and any
    /// exception is logged, not rethrown.
    /// </summary>
    public void InitiatePurchase( string productId, string payload )
    {
        try
        {
            if( IsInitialized )
            {
                // get product from controller
                Product product = _controller.products.WithID(productId);

                // check that it's valid, and available for purchase
                if (product != null && product.availableToPurchase)
                {
                    _controller.InitiatePurchase(product, payload);
                }
                else
                {
                    Debug.Log("Unibiller.InitiatePurchase() - Product lookup failed on Id: " + productId);
                }
            }
            else
            {
                Debug.Log("Unibiller.InitiatePurchase() - Purchasing has not succeeded initializing yet");
            }
        }
        catch( Exception ex )
        {
            Debug.LogException(ex);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Log.D(this, "OnInitialize", string.Empty);

        _controller = controller;
        _extensions = extensions;


        if (OnInitalizedCallback != null)
        {
            OnInitalizedCallback();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Log.D(this, "OnInitializeFailed", error.ToString());

        if (OnInitializeFailedCallback != null)
        {
            OnInitializeFailedCallback(error);
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        Log.D(this, "ProcessPurchase", e.purchasedProduct.definition.id);

        if (OnProcessPurchaseCallback != null)
        {
            OnProcessPurchaseCallback(e);
        }

        // Complete tells Unity IAP that the purchase is finished so the store does not deliver it
        // again; it is returned right after the callback runs.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (OnPurchaseFailedCallback != null)
        {
            OnPurchaseFailedCallback(i, p);
        }
    }
}
