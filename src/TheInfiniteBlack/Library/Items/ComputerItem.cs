/*
 * Defines ship computer items: a ComputerClass enum with its display name, the ComputerItem
 * equipment type and a cache lookup. ComputerItem always passes rank 0 to its base and carries a
 * ship class instead, exposed as RequiredShip. ComputerCache.Get follows the same pattern as
 * ArmorCache: it calls EquipmentItem.Get with ItemType.Computer and casts the result back to
 * ComputerItem.
 */
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Items {
    public enum ComputerClass : sbyte {
        Targeting,
        Tactical,
        Navigation
    }

    public static class ComputerClassExtensions {
        public static string Name(this ComputerClass cls) {
            return cls.ToString();
        }
    }

    /// <summary>
    /// A ship computer: raises Accuracy, lowers Cargo Space.
    /// </summary>
    public class ComputerItem : EquipmentItem {
        internal ComputerItem(sbyte cls, ShipClass ship, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip)
            : base(cls, 0, ship, rarity, durability, noDrop, bindOnEquip) {
        }

        public override ItemType Type {
            get { return ItemType.Computer; }
        }

        public ComputerClass Class {
            get { return (ComputerClass)ClassValue; }
        }

        public ShipClass RequiredShip {
            // Ship is the ship class held by the base class, the value passed to the constructor.
            get { return Ship; }
        }

        protected override int ClassCount {
            // Matches the three ComputerClass members.
            get { return 3; }
        }

        protected override string ClassName {
            get { return Class.Name(); }
        }

        protected override string ProStat {
            get { return "Accuracy"; }
        }

        protected override string ConStat {
            get { return "Cargo Space"; }
        }
    }

    /// <summary>
    /// Ship computers by their values (shared instances).
    /// </summary>
    public static class ComputerCache {
        public static ComputerItem Get(ComputerClass cls, ShipClass ship, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip) {
            // Rank is fixed at 0 here too, matching the constructor.
            return (ComputerItem)EquipmentItem.Get(ItemType.Computer, (sbyte)cls, 0, ship, rarity, durability, noDrop, bindOnEquip);
        }
    }
}
