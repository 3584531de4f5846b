using UnityEngine.Purchasing;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Sets up the store configuration before the store initialises.
    /// </summary>
    public interface IPurchaseProcessor {
        void ConfigureBuilder(ConfigurationBuilder builder);
    }
}
