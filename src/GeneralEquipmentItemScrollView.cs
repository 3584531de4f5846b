using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PathologicalGames;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using UnityEngine;

/// <summary>
/// A scroll list with one pooled GeneralEquipmentItemCell per item. SetData may run every frame:
/// the cells are made again only when the items or the action context change. The cells' toggles
/// share one group, and the cell turned on is the selection.
/// </summary>
public class GeneralEquipmentItemScrollView : MonoBehaviour
{
	public Transform prefItemCell;
	public SpawnPool cellSpawnPool;
	public UIGrid cellGrid;
	public int itemCellToggleGroup = 40;

	private readonly List<EquipmentItem> _items = new List<EquipmentItem>();

	public EquipmentItemActionContext itemActionContext { get; private set; }

	public GameObject selectedGameObject { get; private set; }

	public void SetData(List<EquipmentItem> items, EquipmentItemActionContext actionContext)
	{
		if (actionContext == itemActionContext && _items.SequenceEqual(items))
		{
			return;
		}
		ClearData();
		itemActionContext = actionContext;
		_items.AddRange(items);
		for (int i = 0; i < items.Count; i++)
		{
			GeneralEquipmentItemCell cell = cellSpawnPool.Spawn(prefItemCell, cellGrid.transform).GetComponent<GeneralEquipmentItemCell>();
			// Pooled cells come back in any order; the name tells the cell's place in the list.
			cell.name = string.Format("ItemCell{0}", i + 1);
			cell.scrollView = this;
			Fill(cell, items[i]);
		}
		cellGrid.Reposition();
	}

	/// <summary>
	/// Moves the list back within its view (after its length changed).
	/// </summary>
	public void RestrictWithinBounds(bool instant)
	{
		GetComponent<UIScrollView>().RestrictWithinBounds(instant);
	}

	public void ClearData()
	{
		selectedGameObject = null;
		_items.Clear();
		cellSpawnPool.DespawnAll();
	}

	/// <summary>
	/// A cell's toggle changed: the one turned on is selected, turning it off clears the selection.
	/// </summary>
	public void OnItemSelectionChanged()
	{
		UIToggle toggle = UIToggle.current;
		if (toggle == null)
		{
			return;
		}
		if (toggle.value)
		{
			selectedGameObject = toggle.gameObject;
		}
		else if (selectedGameObject == toggle.gameObject)
		{
			selectedGameObject = null;
		}
	}

	private static void Fill(GeneralEquipmentItemCell cell, EquipmentItem item)
	{
		cell.item = item;
		cell.itemIconName = item.Icon.ToString();
		Set(cell.title, item.AppendName);
		Set(cell.subTitle, sb => { sb.Append(item.Rarity.GetMarkup()); item.AppendSubTitle(sb); sb.Append(Markup.EndColor); });
		Set(cell.description, item.AppendDescription);
		Set(cell.itemPros, sb => sb.Append(item.Pros));
		Set(cell.itemCons, sb => sb.Append(item.Cons));
		Set(cell.equipPoints, sb => sb.Append(item.EPCost).Append(" EP"));
		Set(cell.durability, sb => sb.Append(item.Durability).Append('%'));
		Set(cell.creditValue, sb => sb.AppendFormat("${0:#,0}", item.StarPortSellValue));
		Set(cell.actualCreditValue, sb => sb.AppendFormat("${0:#,0}", item.ActualCreditValue));
		Set(cell.actualBlackDollarValue, sb => sb.AppendFormat("{0:#,0} BD", item.BlackDollarValue()));
	}

	private static void Set(UILabel label, Action<StringBuilder> append)
	{
		if (label == null)
		{
			return;
		}
		StringBuilder sb = new StringBuilder();
		append(sb);
		sb.GetNGUI();
		label.text = sb.ToString();
	}
}
