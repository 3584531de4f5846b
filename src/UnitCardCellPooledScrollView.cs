using UnityEngine;

/// <summary>
/// The pooled scroll view of one entity list column: cards are bound to the entities in view,
/// and every frame each bound card gets its entity's current values.
/// </summary>
public class UnitCardCellPooledScrollView : PooledScrollViewBase<UnitCardCellInfoBase>
{
	/// <summary>
	/// Set to move the list back to its top on the next update (the sector changed).
	/// </summary>
	public bool resetPosition
	{
		get { return reposition; }
		set
		{
			if (value)
			{
				reposition = true;
			}
		}
	}

	/// <summary>
	/// True while the list coasts after a flick or is dragged.
	/// </summary>
	public bool isScrolling
	{
		get { return isDragging || currentMomentum.magnitude >= 0.01f; }
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		var cards = data as UnitCardCellInfoCollection;
		if (cards != null)
		{
			cards.UpdateInfoState();
		}
	}
}
