/*
 * Scroll view that lists the context's items as pooled cards in a grid and wires each card's click
 * to write its item into the context's selectedItem. On enable it picks an unused toggle group so
 * its cards don't join another open group. On disable it returns all cards to the pool.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
public class ItemSelectPopupItemListingScrollView : GeneralScrollViewBase<EquipmentItem, ItemSelectPopupContext>
{
	public UIGrid cardGrid;

	public int itemCardToggleGroup;

	private UIPanel _panel;

	private UIScrollView _scrollView;

	public int panelDepth
	{
		get
		{
			return _panel.depth;
		}
		set
		{
			_panel.depth = value;
		}
	}

	protected override void CreateCards()
	{
		// items applies the NoDrop filter and clears the change flag.
		foreach (EquipmentItem item in context.items)
		{
			Transform spawnedTrans = cardSpawnPool.Spawn(prefItemCard.transform);
			InitializeCard(spawnedTrans, item);
		}
	}

	protected override GeneralScrollViewCardBase InitializeCard(Transform spawnedTrans, EquipmentItem item)
	{
		ItemSelectPopupItemListingCard card = spawnedTrans.GetComponent<ItemSelectPopupItemListingCard>();
		card.item = item;
		card.toggleGroup = itemCardToggleGroup;
		card.setSelectedItem = delegate(EquipmentItem itm)
		{
			context.selectedItem = itm;
		};
		return card;
	}

	protected override void OnRefreshView()
	{
		cardGrid.Reposition();
	}

	protected override void Awake()
	{
		base.Awake();
		_scrollView = GetComponent<UIScrollView>();
		_panel = _scrollView.panel;
	}

	protected override void OnEnable()
	{
		// Scans groups 1 to 99 for one with no active toggle. If every group is taken, the
		// previous value stays.
		for (int i = 1; i < 100; i++)
		{
			if (UIToggle.GetActiveToggle(i) == null)
			{
				itemCardToggleGroup = i;
				break;
			}
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		cardSpawnPool.DespawnAll();
	}
}
