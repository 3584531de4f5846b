using System;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;
using UnityEngine;

/// <summary>
/// This is the context for the ItemDetailsPopup Dialog.
///     MOST IMPORTANT: the BaseItem property.
/// </summary>
public class ItemDetailsContext {
    /// <summary>
    /// Dialog and Popup are declared here but nothing in this class reads them; the popup path sets
    /// depth and item without calling Show.
    /// </summary>
    public enum DisplayMode {
        Dialog,
        Popup,
    }

    /// <summary>
    /// Frame on which the context was last changed. Listeners compare against it to know when to refresh.
    /// </summary>
    public int lastUpdateFrame {
        // Any setter that changes what the popup shows stamps Time.frameCount here, so cards can
        // refresh by comparing frames rather than subscribing to events.
        get;
        private set;
    }
    
	#region Private Properties
    /// <summary>
    /// The nonRank item. A MasterEngineered item that display all (rank/rarity) types.
    /// This is the backer (private) property to public BaseItem.
    /// </summary>
    EquipmentItem _baseItem;

    /// <summary>
    /// The target ship associated with the selected item. Only used for Computer and Special.
    /// </summary>
    private ShipClass _contextShipClass = (ShipClass)sbyte.MinValue;
	
	#endregion
    
	#region Public Properties
    /// <summary>
    /// The Base item for the current context. All items are for display ONLY. Valid base items are:
    /// ArmorItem, EngineItem, ComputerItem, SpecialItem,
    /// HarvesterItem, StorageItem, and WeaponItem.
    /// </summary>
    public EquipmentItem baseItem {
        get {
            return _baseItem;
        }
        set {
        	// pump update for pub/sub-esque pattern-ness
            lastUpdateFrame = Time.frameCount;
            
            // Clearing the item also clears hasRank, so the rank row hides, but selected rarity,
            // rank and ship class keep their old values until the next item is set.
            if (value == null) {
                _baseItem = null;
                hasRank = false;
                return;
            }

            _baseItem = value;

            // Only the ranked types (Armor, Storage, Weapon) get a starting rank. For them the
            // rank is derived as EPCost + rarity - 1, so an item with EPCost 3 at rarity value 2
            // opens at rank 4. Other types keep whatever rank was last selected.
            switch (_baseItem.Type) {
            case ItemType.Armor:
                hasRank = true;
                _selectedRarity = _baseItem.Rarity;
                _selectedRank = _baseItem.EPCost + ((int)_baseItem.Rarity) - 1;
                break;

            case ItemType.Computer:
                hasRank = false;
                _selectedRarity = _baseItem.Rarity;
                // Computer and Special items are built per ship, so their required ship becomes
                // the context ship used when engineering other rarities.
                contextShipClass = (_baseItem as ComputerItem).RequiredShip;
                break;

            case ItemType.Engine:
                hasRank = false;
                _selectedRarity = _baseItem.Rarity;
                break;

            case ItemType.Harvester:
                hasRank = false;
                _selectedRarity = _baseItem.Rarity;
                break;

            case ItemType.Special:
                hasRank = false;
                _selectedRarity = _baseItem.Rarity;
                contextShipClass = (_baseItem as SpecialItem).RequiredShip;
                break;

            case ItemType.Storage:
                hasRank = true;
                _selectedRarity = _baseItem.Rarity;
                _selectedRank = _baseItem.EPCost + ((int)_baseItem.Rarity) - 1;
                break;

            case ItemType.Weapon:
                hasRank = true;
                _selectedRarity = _baseItem.Rarity;
                _selectedRank = _baseItem.EPCost + ((int)_baseItem.Rarity) - 1;
                break;
            }
        }
    }

    /// <summary>
    /// This is the target ShipClass stored at the Context level. 
    /// </summary>
    public ShipClass contextShipClass {
        get {
            return _contextShipClass == (ShipClass)sbyte.MinValue
                       ? ShipClass.None
                       : _contextShipClass;
        }
        set {
            _contextShipClass = value;
        }
    }
    /// <summary>
    /// Marked as true for ranked types: Armor, Storage, and Weapon
    /// </summary>
    public bool hasRank {
        get;
        private set;
    }

    /// <summary>
    /// Engineered version of the base item.
    /// </summary>
    public EquipmentItem engineeredItem {
        // This builds a new item from the caches on every read, so callers should read it once per
        // refresh rather than in a loop.
        get {
            return baseItem == null
                ? null
                : EngineeredItem(selectedRarity, (sbyte)selectedRank);
        }
    }
    
	#endregion

	#region Methods
    /// <summary>
    /// Creates an EngineeredItem from the BaseItem reference.
    /// Builds a concrete EquipmentItem, not a Master value Prototype.
    /// </summary>
    /// <returns>The item.</returns>
    /// <param name="rarity">Rarity. This is the same enum as the Item Prototype</param>
    /// <param name="rank">Rank. Ranks start at One</param>
    public EquipmentItem EngineeredItem(ItemRarity rarity, sbyte rank) {
        // The public overload always uses the context ship, so Computer and Special items follow
        // the ship taken from the base item.
        return EngineeredItem(rarity, rank, contextShipClass);
    }

    private EquipmentItem EngineeredItem(ItemRarity rarity, sbyte rank, ShipClass shipClass) {
        if (_baseItem == null) {
            return null;
        }

        EquipmentItem item = null;
        
        // Only the rank-based caches (Armor, Storage, Weapon) take the rank argument; Computer and
        // Special take the ship class instead, and Engine and Harvester take neither. Any type not
        // listed falls through and returns null.
        switch (_baseItem.Type) {
            case ItemType.Armor:
                item = ArmorCache.Get((_baseItem as ArmorItem).Class, rank, rarity,
                                      _baseItem.Durability, _baseItem.NoDrop,
                                      _baseItem.BindOnEquip);
                break;
                
            case ItemType.Computer:
                item = ComputerCache.Get((_baseItem as ComputerItem).Class, shipClass, rarity,
                                         _baseItem.Durability, _baseItem.NoDrop,
                                         _baseItem.BindOnEquip);
                break;
                
            case ItemType.Engine:
                item = EngineCache.Get((_baseItem as EngineItem).Class, rarity,
                                       _baseItem.Durability, _baseItem.NoDrop,
                                       _baseItem.BindOnEquip);
                break;
                
            case ItemType.Harvester:
                item = HarvesterCache.Get((_baseItem as HarvesterItem).Class, rarity,
                                          _baseItem.Durability, _baseItem.NoDrop,
                                          _baseItem.BindOnEquip);
                break;
                
            case ItemType.Special:
                item = SpecialCache.Get((_baseItem as SpecialItem).Class, shipClass, rarity,
                                        baseItem.Durability, baseItem.NoDrop,
                                        baseItem.BindOnEquip);
                break;
                
            case ItemType.Storage:
                item = StorageCache.Get((_baseItem as StorageItem).Class, rank, rarity,
                                        _baseItem.Durability, _baseItem.NoDrop,
                                        _baseItem.BindOnEquip);
                break;
                
            case ItemType.Weapon:
                item = WeaponCache.Get((baseItem as WeaponItem).Class, rank, rarity,
                                       _baseItem.Durability, _baseItem.NoDrop,
                                       _baseItem.BindOnEquip);
                break;
        }

        return item;
    }
    
    /// <summary>
    /// Get the ItemIcon at the request Rarity
    /// </summary>
    /// <returns>The item icon at the request rarity.</returns>
    /// <param name="rarity">Rarity.</param>
    public ItemIcon GetBaseItemIconAtRarity(ItemRarity rarity) {
        // Rank 1 is used only so the call is valid for ranked types; the icon is looked up by
        // rarity. If the base item is null or its type is not handled, EngineeredItem returns null
        // and this line throws.
        return EngineeredItem(rarity, 1).Icon;
    }

    #endregion

    #region Backer Properties
    /// <summary>
    /// This is the backing Property for the ItemRarity
    /// </summary>
    /// <value>The selected rarity.</value>
    public ItemRarity selectedRarity {
        get {
            return _selectedRarity;
        }
        set {
            lastUpdateFrame = Time.frameCount; 
            _selectedRarity = value;
        }
    }
    ItemRarity _selectedRarity;

    /// <summary>
    /// This is the backing property for Rank (Junk-Demigod)
    /// </summary>
    public int selectedRank {
        get {
            return _selectedRank;
        }
        set {
            lastUpdateFrame = Time.frameCount; 
            _selectedRank = value;
        }
    }
    int _selectedRank;

    #endregion
}
