using System.Linq;
using TheInfiniteBlack.Unity.UI;
using UnityEngine.Purchasing;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Scene-placed order manager for buying BlackDollars with real money. On wake it creates the
    /// purchasing context (Unibiller) with its three products and the processor that keeps paid
    /// orders as pending orders. A purchase the store refuses is shown to the player and credits
    /// nothing; BlackDollars are credited by the server only.
    /// </summary>
    public class InAppPurchaseManager : PreInstantiatedSingleton<InAppPurchaseManager>, IIapOrderManager {
        public const string PendingOrdersFileName = "PendingOrders.xml";

        private static readonly BlackDollarProduct[] Products = {
            new BlackDollarProduct("blackdollars_10", "10 BlackDollars"),
            new BlackDollarProduct("blackdollars_100", "100 BlackDollars"),
            new BlackDollarProduct("blackdollars_500", "500 BlackDollars")
        };

        private IInAppPurchasingContext _context;
        private PendingOrderProcessor _processor;

        public void PurchaseTenBlackDollars() {
            Purchase(Products[0]);
        }

        public void PurchaseOneHundredBlackDollars() {
            Purchase(Products[1]);
        }

        public void PurchaseFiveHundredBlackDollars() {
            Purchase(Products[2]);
        }

        protected override void Awake() {
            base.Awake();
            _processor = new PendingOrderProcessor(new PurchaseHistoryFileManager(), PendingOrdersFileName);
            _context = Unibiller.Create(this, _processor, Products);
        }

        private void Purchase(IProductInfo product) {
            this.LogI("Purchasing " + product.productName);
            _context.TryPurchase(product.billerProductId);
        }

        #region IIapOrderManager

        public void OnInitalizedCallback() {
            this.LogI("Store initialized");
        }

        public void OnInitializeFailedCallback(InitializationFailureReason reason) {
            this.LogW("Store failed to initialize: " + reason);
        }

        public void OnProcessPurchaseCallback(PurchaseEventArgs e) {
            _processor.Keep(e, _context.purchaserName);
        }

        public void OnPurchaseFailedCallback(Product product, PurchaseFailureReason reason) {
            var info = Products.FirstOrDefault(p => p.billerProductId == product.definition.id);
            var text = string.Format("Purchase of {0} failed: {1}", info == null ? product.definition.id : info.productName, reason);
            this.LogW(text);
            DialogManager.ShowDialog<PopupMessageDialog>(text, false);
        }

        #endregion
    }
}
