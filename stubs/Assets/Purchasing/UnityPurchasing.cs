// Stand-in for the engine's in-app purchasing add-on (UnityEngine.Purchasing), a billing service we
// do not have. It initialises with the configured products and answers every purchase as failed
// (payment declined): nothing is ever paid, so ProcessPurchase is never called.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing {
    public enum ProductType {
        Consumable
    }

    public enum InitializationFailureReason {
        NoProductsAvailable
    }

    public enum PurchaseFailureReason {
        PaymentDeclined
    }

    public enum PurchaseProcessingResult {
        Complete
    }

    public interface IPurchasingModule {
    }

    public interface IExtensionProvider {
    }

    /// <summary>
    /// Receives the store's answers.
    /// </summary>
    public interface IStoreListener {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
    }

    public class ProductDefinition {
        public ProductDefinition(string id, ProductType type) {
            this.id = id;
            this.type = type;
        }

        public string id { get; private set; }
        public ProductType type { get; private set; }
    }

    public class Product {
        internal Product(ProductDefinition definition) {
            this.definition = definition;
        }

        public ProductDefinition definition { get; private set; }
        /// <summary>
        /// In this stub every product reports itself purchasable; in Unity this flag comes from the
        /// store's product metadata.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }
    }

    public class ProductCollection {
        private readonly List<Product> _products;

        internal ProductCollection(IEnumerable<Product> products) {
            _products = products.ToList();
        }

        /// <summary>
        /// The product with the id, null when the store has none.
        /// </summary>
        public Product WithID(string id) {
            return _products.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs {
        internal PurchaseEventArgs(Product purchasedProduct) {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public class StandardPurchasingModule : IPurchasingModule {
        public static StandardPurchasingModule Instance() {
            return new StandardPurchasingModule();
        }
    }

    /// <summary>
    /// The products to offer.
    /// </summary>
    public class ConfigurationBuilder {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        /// <summary>
        /// The module argument is ignored here; each call returns a new, empty builder.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type) {
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing {
        /// <summary>
        /// Initialises at once with the configured products; an empty list fails as no products.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
            if (builder.products.Count == 0) {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            // Here the listener hears of success before Initialize returns, while Unity calls back
            // later, once the store has answered.
            listener.OnInitialized(new DecliningStore(listener, builder.products.Select(d => new Product(d))), new NoExtensions());
        }

        private class NoExtensions : IExtensionProvider {
        }

        /// <summary>
        /// Declines every payment.
        /// </summary>
        private class DecliningStore : IStoreController {
            private readonly IStoreListener _listener;

            public DecliningStore(IStoreListener listener, IEnumerable<Product> products) {
                _listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; private set; }

            /// <summary>
            /// The payload is ignored, and transactionID and receipt are never set in this stub,
            /// whereas Unity fills them in for a purchased product.
            /// </summary>
            public void InitiatePurchase(Product product, string payload) {
                Debug.Log("Purchasing stand-in: payment declined for " + product.definition.id);
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
