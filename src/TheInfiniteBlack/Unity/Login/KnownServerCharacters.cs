/*
 * Fills a grid with pooled CharacterCell cards, one per character the account manager knows on a
 * given server. Initialize caches the parent scroll view, grid, spawn pool and transforms once,
 * from Awake or from ClearList if that runs first. ShowServerAccounts despawns every card, spawns
 * and initializes a fresh one per character, then lays out the grid and resets the scroll
 * position.
 */
using PathologicalGames;
using UnityEngine;

namespace TheInfiniteBlack.Unity.Login
{
    [RequireComponent(typeof(SpawnPool))]
    [RequireComponent(typeof(UIGrid))]
    public class KnownServerCharacters : MonoBehaviour
    {
        public CharacterCell prefCharacterCard;
        public int characterCardToggleGroup;

        private UIScrollView _scrollView;
        private UIGrid _grid;
        private SpawnPool _cardPool;
        private Transform _prefCardTrans;
        private Transform _gridTrans;
        private bool _isInitialized;

        public void ShowServerAccounts(sbyte serverId, EventDelegate.Callback onCardSelectionChanged)
        {
            // The scroll position is reset before and after the rebuild, so the second reset
            // follows the grid's new layout from Reposition.
            _scrollView.ResetPosition();
            _cardPool.DespawnAll();
            var charInfos = TibProxy.accountManager.KnownServerCharacters(serverId);
            foreach (var charInfo in charInfos)
            {
                var cardTrans = _cardPool.Spawn(_prefCardTrans, _gridTrans);
                cardTrans.transform.localPosition = Vector3.zero;
                var card = cardTrans.GetComponent<CharacterCell>();
                // Assigning the group also enables the card's toggle, which CharacterCell keeps
                // off until then.
                card.toggleGroup = characterCardToggleGroup;
                // Added after each spawn because despawning clears the card's onChange listeners.
                EventDelegate.Add(card.toggle.onChange, onCardSelectionChanged);
                card.Initialize(charInfo);
            }
            _grid.Reposition();
            _scrollView.ResetPosition();
        }

        public void ClearList()
        {
            // ClearList may run before Awake, so it initializes on demand.
            if (!_isInitialized)
            {
                Initialize();
            }

            _scrollView.ResetPosition();
            _cardPool.DespawnAll();
            _grid.Reposition();
            _scrollView.ResetPosition();
            _grid.repositionNow = true;
        }

        private void Awake()
        {
            Initialize();
        }

        private void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }
            _scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            _grid = GetComponent<UIGrid>();
            _cardPool = GetComponent<SpawnPool>();
            _prefCardTrans = prefCharacterCard.transform;
            _gridTrans = _grid.transform;
            _isInitialized = true;
        }
    }
}
