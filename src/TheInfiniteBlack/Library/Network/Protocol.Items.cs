namespace TheInfiniteBlack.Library.Network {
    /// <summary>
    /// Items: the ship's inventory and equipment, the bank, selling and engineering. An item field
    /// is the item's Code (see EquipmentItem), e.g. "Weapon.0.3.None.Rare.100.0.0"; a request
    /// names the first matching item the player has there.
    /// <code>
    /// Client -> server
    ///   EQUIP    item                   equip an inventory item (swaps out the item in its slot);
    ///                                   refused (POPUP) past the ship's equip points
    ///                                   (MaxEP: the class's base equip points plus the level)
    ///   UNEQUIP  item                   take an equipped item off (it stays in the inventory)
    ///   TOBANK   item                   move an unequipped inventory item to the bank (bank cap)
    ///   FROMBANK item                   move a banked item to the inventory (inventory cap)
    ///   JETTISONITEM item               drop an unequipped inventory item as cargo in the sector
    ///   SELLITEM starPortId item        scrap an unequipped inventory (or bank) item at the local
    ///                                   starport for its StarPortSellValue in credits
    ///   ENGINEER engineeringType item   engineer an inventory or bank item for its BlackDollar cost
    ///                                   (engineeringType = EngineeringType enum name)
    ///
    /// Server -> client
    ///   INVENTORY shipEntityId item...   every item aboard the own ship or a ship in the sector; an
    ///                                    equipped one is prefixed "*"
    ///   BANK      credits blackDollars itemCount item...   the bank (see the store's messages) with its items
    /// </code>
    /// After each item request the server sends the BANK that results, and the INVENTORY to everyone
    /// in the sector.
    /// </summary>
    public static partial class Protocol {
        public const string Equip = "EQUIP";
        public const string Unequip = "UNEQUIP";
        public const string ToBank = "TOBANK";
        public const string FromBank = "FROMBANK";
        public const string JettisonItem = "JETTISONITEM";
        public const string SellItem = "SELLITEM";
        public const string Engineer = "ENGINEER";

        public const string Inventory = "INVENTORY";
    }
}
