using UnityEngine.Purchasing;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// A BlackDollar pack sold through the store: used up when bought (consumable).
    /// </summary>
    public class BlackDollarProduct : IProductInfo {
        public BlackDollarProduct(string billerProductId, string productName) {
            this.billerProductId = billerProductId;
            this.productName = productName;
        }

        public string billerProductId { get; private set; }

        public string productName { get; private set; }

        public void AddProductConfig(ConfigurationBuilder builder) {
            builder.AddProduct(billerProductId, ProductType.Consumable);
        }
    }
}
