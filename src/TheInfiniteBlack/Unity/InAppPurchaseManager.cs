using TheInfiniteBlack.Unity.UI;

namespace TheInfiniteBlack.Unity {
    /// <summary>
    /// Scene-placed entry point for buying BlackDollars with real money. This build has no
    /// in-app billing store, so a purchase is refused and logged; no BlackDollars are granted.
    /// </summary>
    public class InAppPurchaseManager : PreInstantiatedSingleton<InAppPurchaseManager> {
        public void PurchaseTenBlackDollars() {
            Purchase(10);
        }

        public void PurchaseOneHundredBlackDollars() {
            Purchase(100);
        }

        public void PurchaseFiveHundredBlackDollars() {
            Purchase(500);
        }

        private void Purchase(int blackDollars) {
            this.LogW(string.Format("In-app billing is not available; purchase of {0} BlackDollars not started.", blackDollars));
        }
    }
}
