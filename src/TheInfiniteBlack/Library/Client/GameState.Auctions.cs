using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Library.Network;

namespace TheInfiniteBlack.Library.Client {
    public partial class GameState {
        public void DoAuctionPost(EquipmentItem item, int bid, int buyout) {
            if (InInventory(item) && item.CanAuction && bid > 0 && buyout >= 0) { _net.Send(new Request(Protocol.AuctionPost, item.Code, bid, buyout)); }
        }
    }
}
