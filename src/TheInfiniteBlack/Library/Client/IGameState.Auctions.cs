using TheInfiniteBlack.Library.Items;

namespace TheInfiniteBlack.Library.Client {
    public partial interface IGameState {
        /// <summary>
        /// Puts an inventory item up for auction with a starting bid and a buyout (0 = none).
        /// </summary>
        void DoAuctionPost(EquipmentItem item, int bid, int buyout);
    }
}
