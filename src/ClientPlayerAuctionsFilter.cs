/*
 * Filters auctions to those where one player is the owner or the bidder, soonest-ending first, and
 * names the result for the dialog subtitle.
 */
using TheInfiniteBlack.Library.Client;
using System.Collections.Generic;
using TheInfiniteBlack.Unity;
using System.Linq;

public class ClientPlayerAuctionsFilter : IAuctionFilter
{
    public enum AuctionRole
    {
        Bidder,
        Owner
    }

    public ClientPlayerAuctionsFilter(ClientPlayer clientPlayer, AuctionRole role)
    {
        player = clientPlayer;
        playerRole = role;
    }

    public AuctionRole playerRole { get; private set; }

    public ClientPlayer player { get; private set; }

    public string formattedName
    {
        get
        {
            if(player == null)
            {
                return "Player is null";
            }

            // The logged-in player is matched by reference; any other player X gives "X's POSTED
            // AUCTIONS".
            return player == TibProxy.gameState.MyPlayer ? "MY POSTED AUCTIONS" : string.Format("{0}'s POSTED AUCTIONS", player.Name);
        }
    }

    public IEnumerable<ClientAuction> GetFilteredAuctions(IEnumerable<ClientAuction> auctions)
    {
        // After ResetFilter clears the player, this returns null and formattedName reports the
        // null player.
        if(player == null)
        {
            return null;
        }

        if(playerRole == AuctionRole.Owner)
        {
           // When read through the listing context, this time ordering is replaced by the
           // context's own sort.
           return auctions.Where(i => i.Owner == player).OrderBy(i => i.Time.RemainingMS);
        }
        else
        {
           return auctions.Where(i => i.Bidder == player).OrderBy(i => i.Time.RemainingMS);
        }

    }

    public void ResetFilter()
    {
        player = null;
    }
}
