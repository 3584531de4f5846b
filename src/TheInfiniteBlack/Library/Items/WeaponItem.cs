/*
 * Defines weapon equipment: the WeaponClass and rank given to WeaponCache.Get go through
 * EquipmentItem.Get into the base, and Class casts ClassValue back to the enum. Weapons keep their
 * rank and always have ShipClass.None. They are the only kind in these files with four classes.
 */
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Items {
    public enum WeaponClass : sbyte {
        Laser,
        Missile,
        Railgun,
        Plasma
    }

    public static class WeaponClassExtensions {
        public static string Name(this WeaponClass cls) {
            return cls.ToString();
        }
    }

    /// <summary>
    /// A weapon: raises Damage, lowers Evasion.
    /// </summary>
    public class WeaponItem : EquipmentItem {
        internal WeaponItem(sbyte cls, sbyte rank, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip)
            : base(cls, rank, ShipClass.None, rarity, durability, noDrop, bindOnEquip) {
        }

        public override ItemType Type {
            get { return ItemType.Weapon; }
        }

        /// <summary>
        /// A plain cast, so a ClassValue outside 0–3 gives an unnamed WeaponClass value.
        /// </summary>
        public WeaponClass Class {
            get { return (WeaponClass)ClassValue; }
        }

        /// <summary>
        /// Equals the number of WeaponClass members (Laser, Missile, Railgun, Plasma), one more
        /// than the other equipment kinds.
        /// </summary>
        protected override int ClassCount {
            get { return 4; }
        }

        protected override string ClassName {
            get { return Class.Name(); }
        }

        protected override string ProStat {
            get { return "Damage"; }
        }

        protected override string ConStat {
            get { return "Evasion"; }
        }
    }

    /// <summary>
    /// Weapons by their values (shared instances).
    /// </summary>
    public static class WeaponCache {
        public static WeaponItem Get(WeaponClass cls, sbyte rank, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip) {
            // The cast throws InvalidCastException if EquipmentItem.Get returns anything but a
            // WeaponItem for ItemType.Weapon.
            return (WeaponItem)EquipmentItem.Get(ItemType.Weapon, (sbyte)cls, rank, ShipClass.None, rarity, durability, noDrop, bindOnEquip);
        }
    }
}
