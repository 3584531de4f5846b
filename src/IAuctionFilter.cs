using System.Collections.Generic;
using TheInfiniteBlack.Library.Client;

/// <summary>
/// Picks the auctions a listing shows and names the listing.
/// </summary>
public interface IAuctionFilter
{
	string formattedName { get; }

	IEnumerable<ClientAuction> GetFilteredAuctions(IEnumerable<ClientAuction> auctions);
}
