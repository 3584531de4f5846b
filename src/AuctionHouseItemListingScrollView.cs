/*
 * Keeps a scroll table of AuctionHouseItemListingCard objects in step with the auctions its
 * context yields, indexed by auction ID. The first UpdateListing starts a coroutine that polls the
 * context until auctions appear or about two seconds pass, then spawns cards one per frame end.
 * Later calls compare the live cards with the current items, despawning cards whose auction is
 * gone and spawning cards for new IDs. Update drives these calls on an updateFrequency timer and
 * pauses while the user drags, and Clear or OnDisable resets state so the next call rebuilds from
 * scratch.
 */
using System.Collections.Generic;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library.Client;
using System.Collections;
using TheInfiniteBlack.Library;
using UnityEngine;
using System.Linq;

public class AuctionHouseItemListingScrollView : GeneralScrollViewBase<ClientAuction, AuctionHouseItemListingScrollViewContext>
{
    public UITable cardTableRoot;
    public int cardToggleGroup;
    public float updateFrequency;

    /// <summary>
    /// Filled only by InitializeCard, which every spawn path calls; emptied entry by entry in
    /// UpdateListing and wholesale by Clear.
    /// </summary>
    readonly Dictionary<int, AuctionHouseItemListingCard> _currentItems = new Dictionary<int, AuctionHouseItemListingCard>();

    /// <summary>
    /// _isLoading stops a second build coroutine from starting; _isInitialized switches
    /// UpdateListing from the staged build to comparing.
    /// </summary>
    bool _isInitialized;
    bool _isLoading;
    float _nextUpdateTime;

    public void UpdateListing()
    {
        if(!_isInitialized)
        {
            if(!_isLoading)
            {
                _isLoading = true;
                StartCoroutine(CreateCardsCoroutine());
            }
            return;
        }

        var items = context.items.ToList();
        // A copy is iterated so entries can be removed from _currentItems inside the loop.
        var existing = _currentItems.Values.ToList();
        var requiresReposition = false;

        foreach(var card in existing)
        {
            // Removal is decided by items.Contains on the auction objects, while additions below
            // are found by ID lookup in _currentItems.
            if(!items.Contains(card.auction))
            {
                var id = card.auction.ID;
                _currentItems.Remove(id);
                cardSpawnPool.Despawn(card.transform);
                requiresReposition = true;
            }
        }

        foreach(var item in items)
        {
            var id = item.ID;
            if(!_currentItems.ContainsKey(id))
            {
                var cardTrans = cardSpawnPool.Spawn(prefItemCard.transform);
                var cardObj = InitializeCard(cardTrans, item);
                cardObj.Refresh();
                requiresReposition = true;
            }
        }

        if(requiresReposition)
        {
            cardTableRoot.Reposition();
            // int.MinValue lets the next Update call UpdateListing at once instead of waiting out
            // the timer.
            _nextUpdateTime = int.MinValue;
        }
    }

    protected override GeneralScrollViewCardBase InitializeCard(Transform spawnedTrans, ClientAuction auction)
    {
        var card = spawnedTrans.GetComponent<AuctionHouseItemListingCard>();
        card.InitializeCard(auction);
        _currentItems.Add(auction.ID, card);
        return card;
    }

    protected override void OnRefreshView()
    {
        cardTableRoot.Reposition();
        cardScrollView.ResetPosition();
    }

    /// <summary>
    /// Resets state so the next UpdateListing starts a fresh staged build; a build still running
    /// is stopped, so it spawns no cards of its own.
    /// </summary>
    public override void Clear()
    {
        StopAllCoroutines();
        _isInitialized = false;
        _isLoading = false;
        cardScrollView.ResetPosition();
        base.Clear();
        cardScrollView.ResetPosition();
        _currentItems.Clear();
        // float.MinValue likewise makes the next Update call run immediately.
        _nextUpdateTime = float.MinValue;
    }

    IEnumerator CreateCardsCoroutine()
    {
        _isLoading = true;

        _isInitialized = false;

        List<ClientAuction> items = new List<ClientAuction>();

        var poll = true;

        // this section may be contentious --> it is very possible that you will get a list of 0 items, and that is valid
        int maxCheckCount = 20;
        int checkCount = 0;

        // Each pass fetches and then waits 0.1 s, even after a non-empty fetch; with no auctions
        // it gives up after 21 fetches, about 2.1 s, and builds from the empty list.
        while(poll)
        {
            items = context.items.ToList();

            checkCount++;
            // poll until we get at least one result
            poll = items.Count == 0 && checkCount <= maxCheckCount;
            yield return new WaitForSeconds(0.1f);
        }

        cardScrollView.ResetPosition();
        cardTableRoot.Reposition();

        foreach (var item in items)
        {
            // One card per end of frame spreads the work, e.g. 30 auctions take 30 frames, with
            // the table repositioned after each card.
            yield return new WaitForEndOfFrame();
            var cardTrans = cardSpawnPool.Spawn(prefItemCard.transform);
            var cardObj = InitializeCard(cardTrans, item);
            cardObj.Refresh();

            cardTableRoot.Reposition();
            cardScrollView.UpdatePosition();
        }

        cardTableRoot.Reposition();
        cardScrollView.UpdatePosition();

        _nextUpdateTime = int.MinValue;
        // Set only after every card exists, so UpdateListing never compares against a half-built
        // table.
        _isInitialized = true;
        _isLoading = false;
    }

    protected override void OnEnable()
    {
        _nextUpdateTime = float.MinValue;
    }

    protected override void OnDisable()
    {
        Clear();
        _isInitialized = false;
        _isLoading = false;
        base.OnDisable();
    }

    void Update()
    {
        // Until the timer expires, the only way past is an empty table; with no cards shown,
        // UpdateListing runs every frame.
        if(_currentItems.Count > 0 && RealTime.time < _nextUpdateTime)
        {
            return;
        }

        if(cardScrollView.isDragging)
        {
            return;
        }

        // During the staged build _isInitialized is false, so the time stays at int.MinValue and
        // UpdateListing is called each frame, returning early while _isLoading holds.
        _nextUpdateTime = _isInitialized ? RealTime.time + updateFrequency : int.MinValue;
        UpdateListing();
    }
}
