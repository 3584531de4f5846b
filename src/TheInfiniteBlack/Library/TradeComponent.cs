using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Items;

namespace TheInfiniteBlack.Library {
    /// <summary>
    /// One side of a trade: the player and what that player gives.
    /// </summary>
    public class TradeComponent {
        public ClientPlayer Player { get; set; }

        public int Credits { get; set; }

        public int BlackDollars { get; set; }

        public EquipmentItem Item { get; set; }

        public TradeComponent Copy() {
            return (TradeComponent)MemberwiseClone();
        }
    }
}
