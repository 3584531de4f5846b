using TheInfiniteBlack.Library.Items;

/// <summary>
/// An item list's context; its view context decides the actions each card offers.
/// </summary>
public interface IItemScrollViewContext : IGeneralScrollViewContext<EquipmentItem>
{
	ItemViewContext viewContext { get; }
}
