/// <summary>
/// Which list an equipment item cell is in; the Other and None lists are read only.
/// </summary>
public enum EquipmentItemActionContext
{
	None,
	InventorySelf,
	InventoryOther,
	EquippedSelf,
	EquippedOther,
	Bank,
	Starport,
	GarrisonBank
}
