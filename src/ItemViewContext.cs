/// <summary>
/// Where an item card's list shows its items, which decides the actions the card offers.
/// </summary>
public enum ItemViewContext
{
	InventorySelf,
	InventoryOther,
	Bank,
	Starport
}
