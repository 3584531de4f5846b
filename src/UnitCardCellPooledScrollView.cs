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
	/// True while the user drags the list; a list that only coasts is not scrolling, so a tap on
	/// it stops it.
	/// </summary>
	public bool isScrolling
	{
		get { return isDragging; }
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
