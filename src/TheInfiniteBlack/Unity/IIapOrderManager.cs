using UnityEngine.Purchasing;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Receives the store's answers for the orders it started.
    /// </summary>
    public interface IIapOrderManager {
        void OnInitalizedCallback();

        void OnInitializeFailedCallback(InitializationFailureReason reason);

        void OnProcessPurchaseCallback(PurchaseEventArgs e);

        void OnPurchaseFailedCallback(Product product, PurchaseFailureReason reason);
    }
}
