using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PathologicalGames;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Items;
using UnityEngine;

/// <summary>
/// The pooled listing: one AuctionHouseItemCell per auction its context lists, kept in step every
/// updateFrequency seconds and stacked by the table in the context's order; each cell shows its
/// auction and its watch state.
/// </summary>
public class AuctionHousePooledItemScrollView : MonoBehaviour
{
	public SpawnPool cellPool;
	public UITable cellTableRoot;
	public Transform prefCell;
	public float updateFrequency = 1f;

	readonly Dictionary<int, AuctionHouseItemCell> _cells = new Dictionary<int, AuctionHouseItemCell>();
	float _nextUpdateTime;

	public AuctionHouseItemListingScrollViewContext scrollViewContext { get; set; }

	void Update()
	{
		if (scrollViewContext == null || RealTime.time < _nextUpdateTime)
		{
			return;
		}

		_nextUpdateTime = RealTime.time + updateFrequency;
		var items = (scrollViewContext.items ?? new ClientAuction[0]).ToList();
		foreach (var id in _cells.Keys.Where(id => !items.Any(a => a.ID == id)).ToList())
		{
			cellPool.Despawn(_cells[id].transform);
			_cells.Remove(id);
		}

		foreach (var auction in items.Where(a => !_cells.ContainsKey(a.ID)))
		{
			var cell = cellPool.Spawn(prefCell).GetComponent<AuctionHouseItemCell>();
			cell.auction = auction;
			cell.watchToggle.value = auction.IsWatched;
			cell.onUpdateCallback = () => ShowAuction(cell);
			_cells.Add(auction.ID, cell);
		}

		foreach (var auction in items)
		{
			_cells[auction.ID].transform.SetAsLastSibling();
		}
		cellTableRoot.repositionNow = true;
	}

	/// <summary>
	/// Each frame the cell shows its auction: the item, then its seller, buyouts, next bid and time left.
	/// </summary>
	static void ShowAuction(AuctionHouseItemCell cell)
	{
		var auction = cell.auction;
		var item = auction.Item;
		cell.title.text = Text(item.AppendName);
		cell.subTitle.text = Text(sb => item.AppendSubTitle(sb.Append(item.Rarity.GetMarkup()))) + "[-]";
		cell.description.text = "[d1f1ff]" + Text(item.AppendDescription) + "[-]";
		cell.itemPros.text = "[00ff00]" + item.Pros + "[-]";
		cell.itemCons.text = "[ff4400]" + item.Cons + "[-]";
		cell.equipPoints.text = item.EPCost.ToString();
		cell.durability.text = item.Durability + "%";
		var left = TimeSpan.FromMilliseconds(auction.Time.RemainingMS);
		cell.auctionDetails.text = string.Format("Seller: {0}\n{1}{2}{3}Next Bid: {4:$###,###,###}\n{5}{6}{7}m Remaining", auction.Owner.Name,
			auction.BuyoutCredits == 0 && auction.BuyoutBlackDollars == 0 ? "-= No Buyout =-\n" : "",
			auction.BuyoutCredits > 0 ? string.Format("Credit Buyout: {0:$###,###,###}\n", auction.BuyoutCredits) : "",
			auction.BuyoutBlackDollars > 0 ? string.Format("BlackDollar Buyout: {0:###,###,###}\n", auction.BuyoutBlackDollars) : "",
			auction.NextBid, left.Days > 0 ? left.Days + "d " : "", left.TotalHours >= 1 ? left.Hours + "h " : "", left.Minutes);
	}

	/// <summary>
	/// What the append writes, in the UI's markup.
	/// </summary>
	static string Text(Action<StringBuilder> append)
	{
		var sb = new StringBuilder();
		append(sb);
		sb.GetNGUI();
		return sb.ToString();
	}

	void OnDisable()
	{
		cellPool.DespawnAll();
		_cells.Clear();
		_nextUpdateTime = 0;
	}
}
