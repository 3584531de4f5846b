using System.Collections.Generic;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Library.Network;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// An auction as the server last sent it: the item, its owner and high bidder, the time left,
    /// the next bid and the buyouts (0 = none). The change flag moves on every update. Bid, buyout
    /// and cancel are requests the server checks again.
    /// </summary>
    public class ClientAuction {
        private readonly GameState _state;

        internal ClientAuction(GameState state, int id) {
            _state = state;
            ID = id;
            Time = new Cooldown();
        }

        public int ID { get; private set; }

        public EquipmentItem Item { get; internal set; }

        public ClientPlayer Owner { get; internal set; }

        /// <summary>
        /// The high bidder; null while nobody has bid.
        /// </summary>
        public ClientPlayer Bidder { get; internal set; }

        public Cooldown Time { get; private set; }

        public int NextBid { get; internal set; }

        public int BuyoutCredits { get; internal set; }

        public int BuyoutBlackDollars { get; internal set; }

        public int LastChangeFlagID { get; internal set; }

        private bool IsMine {
            get { return Owner != null && Owner == _state.MyPlayer; }
        }

        /// <summary>
        /// My own running auction that nobody has bid on.
        /// </summary>
        public bool CanCancel {
            get { return _state.IsLoggedIn && IsMine && Bidder == null && !Time.IsFinished; }
        }

        /// <summary>
        /// Another's running auction whose next bid the bank's credits cover.
        /// </summary>
        public bool CanBid {
            get { return _state.IsLoggedIn && !IsMine && !Time.IsFinished && NextBid <= _state.Bank.Credits; }
        }

        /// <summary>
        /// Another's running auction with a buyout in that currency that the bank covers.
        /// </summary>
        public bool CanBuyout(CurrencyType currency) {
            if (!_state.IsLoggedIn || IsMine || Time.IsFinished) {
                return false;
            }
            return currency == CurrencyType.Credits
                ? BuyoutCredits > 0 && BuyoutCredits <= _state.Bank.Credits
                : BuyoutBlackDollars > 0 && BuyoutBlackDollars <= _state.Bank.BlackDollars;
        }

        /// <summary>
        /// Whether the account watches it on this server; setting it saves the account.
        /// </summary>
        public bool IsWatched {
            get { return _state.MySettings != null && _state.MySettings.AuctionWatch.Get(_state.Login.ServerID, ID) != null; }
            set { _state.SetWatched(this, value); }
        }

        public void DoBid() {
            if (CanBid) { _state.Net.Send(new Request(Protocol.AuctionBid, ID, NextBid)); }
        }

        public void DoBuyout(CurrencyType currency) {
            if (CanBuyout(currency)) { _state.Net.Send(new Request(Protocol.AuctionBuyout, ID, (int)currency)); }
        }

        public void DoCancel() {
            if (CanCancel) { _state.Net.Send(new Request(Protocol.AuctionCancel, ID)); }
        }
    }

    /// <summary>
    /// The auctions the server has sent, by id.
    /// </summary>
    public class AuctionCollection {
        private readonly Dictionary<int, ClientAuction> _values = new Dictionary<int, ClientAuction>();

        public IEnumerable<ClientAuction> Values {
            get { return _values.Values; }
        }

        /// <summary>
        /// The auction with this id; null when unknown.
        /// </summary>
        public ClientAuction Get(int id) {
            ClientAuction auction;
            return _values.TryGetValue(id, out auction) ? auction : null;
        }

        internal ClientAuction GetOrAdd(GameState state, int id) {
            var auction = Get(id);
            if (auction == null) {
                auction = new ClientAuction(state, id);
                _values.Add(id, auction);
            }
            return auction;
        }

        internal void Remove(int id) {
            _values.Remove(id);
        }
    }
}
