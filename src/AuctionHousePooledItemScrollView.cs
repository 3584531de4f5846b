using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using TheInfiniteBlack.Library.Client;
using UnityEngine;

/// <summary>
/// The pooled listing: one AuctionHouseItemCell per auction its context lists, kept in step every
/// updateFrequency seconds.
/// </summary>
public class AuctionHousePooledItemScrollView : MonoBehaviour
{
	public SpawnPool cellPool;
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
			_cells.Add(auction.ID, cell);
		}
	}

	void OnDisable()
	{
		cellPool.DespawnAll();
		_cells.Clear();
		_nextUpdateTime = 0;
	}
}
