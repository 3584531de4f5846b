namespace TheInfiniteBlack.Library {
    /// <summary>
    /// Something bought with BlackDollars; GameState.DoPurchase sends its name to the server.
    /// </summary>
    public sealed class PurchaseItem {
        public static readonly PurchaseItem FullRepair = new PurchaseItem("FullRepair");
        public static readonly PurchaseItem EarthJump = new PurchaseItem("EarthJump");
        public static readonly PurchaseItem CorpJump = new PurchaseItem("CorpJump");
        public static readonly PurchaseItem RiftJump = new PurchaseItem("RiftJump");

        private PurchaseItem(string name) {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
