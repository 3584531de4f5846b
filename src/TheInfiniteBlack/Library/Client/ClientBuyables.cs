namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// What the player has bought with BlackDollars: the inventory and bank capacities.
    /// </summary>
    public class ClientBuyables {
        public int InventoryCap { get; private set; }

        public int BankCap { get; private set; }

        public int LastChangeFlagID { get; private set; }

        internal void SetCaps(int inventoryCap, int bankCap) {
            InventoryCap = inventoryCap;
            BankCap = bankCap;
            LastChangeFlagID = ClientBank.NextChangeFlag();
        }
    }
}
