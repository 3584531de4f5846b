using System;
using System.Linq;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Library.Network;
using TheInfiniteBlack.Library.Network.Commands;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// Auctions: the ones the server has sent, the page and post requests, and the account's watch
    /// list (asked for at login).
    /// </summary>
    public partial class GameState {
        /// <summary>
        /// A page asked for again after this long is asked anew.
        /// </summary>
        public const int AuctionPageSeconds = 5;

        private readonly AuctionCollection _auctions = new AuctionCollection();
        private ItemType _pageType = ItemType.Invalid;
        private ItemRarity _pageRarity = ItemRarity.Invalid;
        private DateTime _pageTime;
        private int _auctionChangeFlag;

        public AuctionCollection Auctions {
            get { return _auctions; }
        }

        public LoginRequest Login {
            get { return _login; }
        }

        /// <summary>
        /// Sent for an inventory item that can be auctioned; for one that can't, the user is told why.
        /// </summary>
        public void DoAuctionPost(EquipmentItem item, int bid, int buyout) {
            if (InInventory(item) && !item.CanAuction) {
                ShowAlert(item.LongName + " can't be auctioned: " + (item.NoDrop ? "it can't be dropped." : "it binds when equipped."));
            }
            else if (InInventory(item) && bid > 0 && buyout >= 0) { _net.Send(new Request(Protocol.AuctionPost, item.Code, bid, buyout)); }
        }

        /// <summary>
        /// Asks for the auctions of a type and rarity. The listing calls it on every read, so it
        /// is sent only for another page or when the last ask is stale.
        /// </summary>
        public void DoAuctionRequestPage(ItemType type, ItemRarity rarity) {
            if (!IsLoggedIn || (type == _pageType && rarity == _pageRarity && DateTime.UtcNow < _pageTime.AddSeconds(AuctionPageSeconds))) {
                return;
            }
            _pageType = type;
            _pageRarity = rarity;
            _pageTime = DateTime.UtcNow;
            _net.Send(new Request(Protocol.AuctionPage, type, rarity));
        }

        internal void SetWatched(ClientAuction auction, bool watched) {
            if (_mySettings == null || auction.IsWatched == watched) {
                return;
            }
            var list = _mySettings.AuctionWatch;
            if (watched) {
                list.Add(new AuctionWatcher { AuctionID = auction.ID, ServerID = _login.ServerID });
            }
            else {
                list.Remove(list.Get(_login.ServerID, auction.ID));
            }
            _accounts.SaveAll();
        }

        /// <summary>
        /// Asks for the watched auctions of this server (at login).
        /// </summary>
        private void RequestWatchedAuctions() {
            var ids = _mySettings.AuctionWatch.Values.Where(w => w.ServerID == _login.ServerID).Select(w => (object)w.AuctionID).ToArray();
            if (ids.Length > 0) {
                _net.Send(new Request(Protocol.AuctionGet, ids));
            }
        }

        /// <summary>
        /// AUCTION id item ownerId ownerName bidderId bidderName remainingMS nextBid buyoutCredits buyoutBlackDollars;
        /// a new bidder on a known auction is a game event.
        /// </summary>
        private void ApplyAuction(Command c) {
            var known = _auctions.Get(c.GetInt(0)) != null;
            var auction = _auctions.GetOrAdd(this, c.GetInt(0));
            var bidder = auction.Bidder;
            auction.Item = EquipmentItem.Parse(c.GetString(1));
            auction.Owner = GetNamedPlayer(c.GetInt(2), c.GetString(3));
            auction.Bidder = c.GetInt(4) == 0 ? null : GetNamedPlayer(c.GetInt(4), c.GetString(5));
            auction.Time.Set(c.GetInt(6));
            auction.NextBid = c.GetInt(7);
            auction.BuyoutCredits = c.GetInt(8);
            auction.BuyoutBlackDollars = c.GetInt(9);
            auction.LastChangeFlagID = ++_auctionChangeFlag;
            if (known && auction.Bidder != bidder) {
                ShowAuction(auction, string.Format("{0} bid on {1}'s {2}.", auction.Bidder, auction.Owner, auction.Item.LongName));
            }
        }

        private void ApplyAuctionEnd(int id) {
            var auction = _auctions.Get(id);
            if (auction != null) {
                ShowAuction(auction, string.Format("The auction of {0}'s {1} has ended.", auction.Owner, auction.Item.LongName));
            }
            _auctions.Remove(id);
        }

        /// <summary>
        /// An auction's news as a game event, the own player's (as owner or bidder) as Self.
        /// </summary>
        private void ShowAuction(ClientAuction auction, string text) {
            var mine = auction.Owner == _myPlayer || auction.Bidder == _myPlayer;
            _ui.Show(new StatusEventArgs(this, GameEventType.Auction, mine ? RelationType.Self : RelationType.Neutral, text));
        }

        private ClientPlayer GetNamedPlayer(int id, string name) {
            var player = _players.GetOrAdd(id);
            if (player.Name.Length == 0) {
                player.SetName(name);
                player.LastChangeFlagID++;
            }
            return player;
        }
    }
}
