using UnityEngine.Purchasing;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// A product sold through the store: its store id, its name, and how it is configured.
    /// </summary>
    public interface IProductInfo {
        string billerProductId { get; }

        string productName { get; }

        void AddProductConfig(ConfigurationBuilder builder);
    }
}
