/*
 * Defines armor items: an ArmorClass enum with its display name, the ArmorItem equipment type and
 * a cache lookup. ArmorItem always passes ShipClass.None to its base, so armor carries no ship
 * requirement. It overrides the class count, the class name and the stat names Hull and Speed.
 * ArmorCache.Get calls EquipmentItem.Get with ItemType.Armor and casts the result back to
 * ArmorItem.
 */
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Items {
    public enum ArmorClass : sbyte {
        Plating,
        Shield,
        Deflector
    }

    public static class ArmorClassExtensions {
        public static string Name(this ArmorClass cls) {
            // Uses the enum member's own name, for example Shield for ArmorClass.Shield.
            return cls.ToString();
        }
    }

    /// <summary>
    /// Armor: raises Hull, lowers Speed.
    /// </summary>
    public class ArmorItem : EquipmentItem {
        internal ArmorItem(sbyte cls, sbyte rank, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip)
            : base(cls, rank, ShipClass.None, rarity, durability, noDrop, bindOnEquip) {
        }

        public override ItemType Type {
            get { return ItemType.Armor; }
        }

        public ArmorClass Class {
            get { return (ArmorClass)ClassValue; }
        }

        protected override int ClassCount {
            get { return 3; }
        }

        protected override string ClassName {
            get { return Class.Name(); }
        }

        protected override string ProStat {
            get { return "Hull"; }
        }

        protected override string ConStat {
            get { return "Speed"; }
        }
    }

    /// <summary>
    /// Armor by their values (shared instances).
    /// </summary>
    public static class ArmorCache {
        public static ArmorItem Get(ArmorClass cls, sbyte rank, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip) {
            return (ArmorItem)EquipmentItem.Get(ItemType.Armor, (sbyte)cls, rank, ShipClass.None, rarity, durability, noDrop, bindOnEquip);
        }
    }
}
