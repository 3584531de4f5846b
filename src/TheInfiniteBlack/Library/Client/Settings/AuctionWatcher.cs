using System.Collections.Generic;

namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// A watched auction: its id on the server it is on.
    /// </summary>
    public class AuctionWatcher {
        public int AuctionID { get; set; }

        public sbyte ServerID { get; set; }
    }

    /// <summary>
    /// The account's watched auctions on every server, saved with the account.
    /// </summary>
    public class AuctionWatchList : List<AuctionWatcher> {
        public IEnumerable<AuctionWatcher> Values {
            get { return this; }
        }

        public AuctionWatcher Get(sbyte serverId, int auctionId) {
            return Find(w => w.ServerID == serverId && w.AuctionID == auctionId);
        }
    }
}
