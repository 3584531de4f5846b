using TheInfiniteBlack.Library.Items;

namespace TheInfiniteBlack.Library.Client {
    public partial interface IGameState {
        AuctionCollection Auctions { get; }

        /// <summary>
        /// What the player logged in with (the server's id among it).
        /// </summary>
        LoginRequest Login { get; }

        /// <summary>
        /// Puts an inventory item up for auction with a starting bid and a buyout (0 = none).
        /// </summary>
        void DoAuctionPost(EquipmentItem item, int bid, int buyout);

        void DoAuctionRequestPage(ItemType type, ItemRarity rarity);
    }
}
