using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// One entity's card in a list: it copies the entity's values into the bound card, and a tap or
/// long press on the card runs the entity's OnClick or OnLongPress.
/// </summary>
public abstract class UnitCardCellInfoBase : ScrollViewCellInfoBase<Entity, UnitCardCellBase>
{
	protected UnitCardCellInfoBase(Transform prefab, Entity entity) : base(prefab, entity)
	{
	}

	public int entityId
	{
		get { return mCellData.ID; }
	}

	/// <summary>
	/// Copies the entity's current values into the bound card, if any.
	/// </summary>
	public void UpdateCellVisuals()
	{
		if (isBound)
		{
			SetVisuals(mCellInstance);
		}
	}

	protected override void SetVisuals(UnitCardCellBase cell)
	{
		// A spawned card has no handlers (despawn clears them), so they are added once per bind.
		if (cell.onClick.Count == 0)
		{
			EventDelegate.Add(cell.onClick, mCellData.OnClick);
		}
		if (cell.onLongPress.Count == 0)
		{
			EventDelegate.Add(cell.onLongPress, mCellData.OnLongPress);
		}

		cell.titleText = mCellData.Title;
		cell.subTitleText = mCellData.SubTitle;
		SetCardVisuals(cell);
	}

	/// <summary>
	/// Copies the values of this kind of entity into its card.
	/// </summary>
	protected abstract void SetCardVisuals(UnitCardCellBase cell);
}
