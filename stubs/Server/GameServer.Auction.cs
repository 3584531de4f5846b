// Stand-in for the game's server (a host we do not rebuild): the auction house, by plain rules. A player posts
// an unequipped inventory item for its posting fee; others bid the next bid (held from their credits until
// outbid) or buy it out with credits or BlackDollars; the owner cancels while nobody has bid. An auction runs a
// day; at its end the high bidder gets the item and the owner the credits. Items an auction hands out go to the
// bank. Each client is sent the auctions it asked for, posted or bid on, and again when they change.
using System;
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Items;

namespace Server {
    /// <summary>A running auction, kept with its owner's account.</summary>
    public class ServerAuction {
        public int Id { get; set; }
        /// <summary>The item's code.</summary>
        public string Item { get; set; }
        public int StartBid { get; set; }
        /// <summary>The high bid (0 none) and its bidder's account name ("" none).</summary>
        public int Bid { get; set; }
        public string Bidder { get; set; } = "";
        /// <summary>The credit buyout (0 none).</summary>
        public int Buyout { get; set; }
        /// <summary>When it ends, in Unix milliseconds.</summary>
        public long EndsAt { get; set; }

        public int NextBid() {
            return Bid == 0 ? StartBid : Bid + Math.Max(1, Bid / 10);
        }

        /// <summary>The credit buyout at the store's rate, rounded up (0 none).</summary>
        public int BuyoutBlackDollars() {
            return (Buyout + GameServer.CreditsPerBlackDollar - 1) / GameServer.CreditsPerBlackDollar;
        }
    }

    public partial class ServerAccount {
        public List<ServerAuction> Auctions { get; set; } = new List<ServerAuction>();
        /// <summary>How many auctions the account has posted; auction ids are made from it.</summary>
        public int AuctionsPosted { get; set; }
    }

    /// <summary>
    /// AUCTIONPOST, AUCTIONPAGE, AUCTIONGET, AUCTIONBID, AUCTIONBUYOUT and AUCTIONCANCEL; answers with AUCTION and
    /// AUCTIONEND, and with BANK and INVENTORY where money or items moved.
    /// </summary>
    public partial class GameServer {
        public const long AuctionMilliseconds = 24L * 3600 * 1000;
        public const int CreditsPerBlackDollar = 10000;
        private static readonly string[] AuctionRequests = { "AUCTIONPOST", "AUCTIONPAGE", "AUCTIONGET", "AUCTIONBID", "AUCTIONBUYOUT", "AUCTIONCANCEL" };

        /// <summary>The auction ids each player's client has been sent, by account name.</summary>
        private readonly Dictionary<string, HashSet<int>> _auctionsSent = new Dictionary<string, HashSet<int>>(StringComparer.OrdinalIgnoreCase);

        private static long Now {
            get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        }

        /// <summary>At login: the auctions the player posted or is the high bidder on.</summary>
        private void SendAuctions(ServerSession session) {
            _auctionsSent[session.Account.Name] = new HashSet<int>();
            EndExpiredAuctions();
            foreach (ServerAccount owner in _accounts.FindAll(a => a.Auctions.Count > 0)) {
                foreach (ServerAuction auction in owner.Auctions.Where(x => owner == session.Account || x.Bidder == session.Account.Name)) {
                    SendAuction(session, owner, auction);
                }
            }
        }

        private void HandleAuction(ServerSession session, string name, string[] f) {
            EndExpiredAuctions();
            string refusal = null;
            if (name == "AUCTIONPOST") {
                refusal = PostAuction(session, Field(f, 1), ParseInt(Field(f, 2)), ParseInt(Field(f, 3)));
            } else if (name == "AUCTIONPAGE" || name == "AUCTIONGET") {
                ItemType type;
                ItemRarity rarity;
                bool page = Enum.TryParse(Field(f, 1), out type) & Enum.TryParse(Field(f, 2), out rarity);
                foreach (ServerAccount owner in _accounts.FindAll(a => a.Auctions.Count > 0)) {
                    foreach (ServerAuction auction in owner.Auctions.ToList()) {
                        EquipmentItem item = EquipmentItem.Parse(auction.Item);
                        if (name == "AUCTIONPAGE" ? page && item.Type == type && item.Rarity == rarity : f.Skip(1).Contains(auction.Id.ToString())) {
                            SendAuction(session, owner, auction);
                        }
                    }
                }
            } else {
                int id = ParseInt(Field(f, 1));
                ServerAccount owner = _accounts.Find(a => a.Auctions.Any(x => x.Id == id));
                ServerAuction auction = owner == null ? null : owner.Auctions.First(x => x.Id == id);
                if (auction == null) {
                    refusal = "That auction has ended.";
                } else if (name == "AUCTIONCANCEL") {
                    refusal = owner != session.Account ? "Only your own auction can be cancelled."
                        : auction.Bidder.Length > 0 ? "An auction with a bid cannot be cancelled." : EndAuction(owner, auction, owner);
                } else if (owner == session.Account) {
                    refusal = "That is your own auction.";
                } else if (name == "AUCTIONBID") {
                    refusal = BidOn(session, owner, auction, ParseInt(Field(f, 2)));
                } else {
                    refusal = BuyOut(session, owner, auction, Field(f, 2));
                }
            }
            if (refusal != null) {
                session.Send("POPUP", true, refusal);
            }
            _accounts.Save();
        }

        /// <summary>Takes an unequipped inventory item and the posting fee, and lists the auction.</summary>
        private string PostAuction(ServerSession session, string code, int bid, int buyout) {
            ServerAccount account = session.Account;
            EquipmentItem item;
            try {
                item = EquipmentItem.Parse(code);
            } catch (FormatException) {
                return "That is not an item.";
            }
            if (!account.Inventory.Contains(code) || !item.CanAuction) {
                return "You have no " + item.LongName + " to auction.";
            }
            if (bid <= 0 || (buyout != 0 && buyout < bid)) {
                return "The starting bid must be above 0, and a buyout at least the starting bid.";
            }
            if (account.Credits < item.AuctionPostCost) {
                return "The posting fee is $" + item.AuctionPostCost.ToString("#,##0") + ".";
            }
            account.Inventory.Remove(code);
            account.Credits -= item.AuctionPostCost;
            ServerAuction auction = new ServerAuction {
                Id = account.PlayerId * 100000 + ++account.AuctionsPosted, Item = code, StartBid = bid, Buyout = buyout, EndsAt = Now + AuctionMilliseconds
            };
            account.Auctions.Add(auction);
            Log(account.Name + " posted auction " + auction.Id + ": " + code);
            SendItems(session);
            SendBank(session);
            SendAuction(session, account, auction);
            return null;
        }

        /// <summary>Holds the next bid from the bidder's credits and gives the outbid bidder's back.</summary>
        private string BidOn(ServerSession session, ServerAccount owner, ServerAuction auction, int amount) {
            ServerAccount account = session.Account;
            if (amount != auction.NextBid()) {
                SendAuction(session, owner, auction);
                return "The next bid is $" + auction.NextBid().ToString("#,##0") + ".";
            }
            if (account.Credits < amount) {
                return "You need $" + amount.ToString("#,##0") + ".";
            }
            Refund(auction);
            account.Credits -= amount;
            auction.Bid = amount;
            auction.Bidder = account.Name;
            SendBank(session);
            Sent(session).Add(auction.Id);
            AuctionChanged(owner, auction);
            return null;
        }

        /// <summary>Pays the buyout in the currency to the owner; the buyer gets the item.</summary>
        private string BuyOut(ServerSession session, ServerAccount owner, ServerAuction auction, string currencyName) {
            ServerAccount account = session.Account;
            CurrencyType currency;
            if (auction.Buyout == 0 || !Enum.TryParse(currencyName, out currency)) {
                return "That auction has no buyout.";
            }
            bool credits = currency == CurrencyType.Credits;
            int price = credits ? auction.Buyout : auction.BuyoutBlackDollars();
            if ((credits ? account.Credits : account.BlackDollars) < price) {
                return credits ? "You need $" + price.ToString("#,##0") + "." : "You need " + price + " BlackDollars.";
            }
            if (credits) {
                account.Credits -= price;
                owner.Credits += price;
            } else {
                account.BlackDollars -= price;
                owner.BlackDollars += price;
            }
            Refund(auction);
            Log(account.Name + " bought out auction " + auction.Id + " for " + price + " " + currency);
            return EndAuction(owner, auction, account);
        }

        /// <summary>Ends the auctions whose time is up: the high bid goes to the owner, the item to the bidder (or back).</summary>
        private void EndExpiredAuctions() {
            foreach (ServerAccount owner in _accounts.FindAll(a => a.Auctions.Any(x => x.EndsAt <= Now))) {
                foreach (ServerAuction auction in owner.Auctions.Where(x => x.EndsAt <= Now).ToList()) {
                    ServerAccount bidder = _accounts.Find(auction.Bidder);
                    owner.Credits += bidder == null ? 0 : auction.Bid;
                    EndAuction(owner, auction, bidder ?? owner);
                }
            }
        }

        /// <summary>The item goes to the receiver's bank; every client that knows the auction hears it ended (after its bank).</summary>
        private string EndAuction(ServerAccount owner, ServerAuction auction, ServerAccount receiver) {
            owner.Auctions.Remove(auction);
            receiver.Bank.Add(auction.Item);
            foreach (ServerSession other in _online.Values) {
                if (other.Account == owner || other.Account == receiver) {
                    SendBank(other);
                }
                if (Sent(other).Remove(auction.Id)) {
                    other.Send("AUCTIONEND", auction.Id);
                }
            }
            return null;
        }

        /// <summary>The high bidder's credits come back.</summary>
        private void Refund(ServerAuction auction) {
            ServerAccount bidder = _accounts.Find(auction.Bidder);
            if (bidder != null) {
                bidder.Credits += auction.Bid;
                ServerSession session = FindOnline(bidder.Name);
                if (session != null) {
                    SendBank(session);
                }
            }
        }

        /// <summary>Sends the auction again to every client that knows it.</summary>
        private void AuctionChanged(ServerAccount owner, ServerAuction auction) {
            foreach (ServerSession other in _online.Values) {
                if (Sent(other).Contains(auction.Id)) {
                    SendAuction(other, owner, auction);
                }
            }
        }

        private void SendAuction(ServerSession session, ServerAccount owner, ServerAuction auction) {
            Sent(session).Add(auction.Id);
            ServerAccount bidder = _accounts.Find(auction.Bidder);
            session.Send("AUCTION", auction.Id, auction.Item, owner.PlayerId, owner.Name, bidder == null ? 0 : bidder.PlayerId,
                bidder == null ? "" : bidder.Name, Math.Max(0, auction.EndsAt - Now), auction.NextBid(), auction.Buyout, auction.BuyoutBlackDollars());
        }

        private HashSet<int> Sent(ServerSession session) {
            HashSet<int> sent;
            if (!_auctionsSent.TryGetValue(session.Account.Name, out sent)) {
                sent = _auctionsSent[session.Account.Name] = new HashSet<int>();
            }
            return sent;
        }
    }
}
