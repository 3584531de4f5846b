/*
 * Lists the auctions the user watches on the server they are logged into, taking the watches from
 * the user's settings and the auctions from the game state.
 */
using TheInfiniteBlack.Library.Client;
using System.Collections.Generic;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Library.Client.Settings;

public class MyWatchListFilter : IAuctionFilter
{
    public string formattedName
    {
        get
        {
            return "MY WATCH LIST";
        }
    }

    /// <summary>
    /// An iterator, so settings and the auction table are read only when enumerated; watches for
    /// other servers, unknown auction IDs and auctions without an item are skipped.
    /// </summary>
    public IEnumerable<ClientAuction> GetFilteredAuctions(IEnumerable<ClientAuction> auctions)
    {
        foreach(AuctionWatcher aw in TibProxy.gameState.MySettings.AuctionWatch.Values)
        {
            if(aw.ServerID == TibProxy.gameState.Login.ServerID)
            {
                ClientAuction auction = TibProxy.gameState.Auctions.Get(aw.AuctionID);
                if(auction != null && auction.Item != null)
                {
                    yield return auction;
                }
            }
        }
    }

    public void ResetFilter()
    {

    }
}
