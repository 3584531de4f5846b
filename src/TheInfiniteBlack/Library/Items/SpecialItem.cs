/*
 * Defines special devices, the one equipment kind in these files that carries a ship class. The
 * value given to SpecialCache.Get goes through EquipmentItem.Get into the base's Ship and comes
 * back out as RequiredShip. The SpecialClass is stored as ClassValue and cast back by Class, and
 * rank is always 0.
 */
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Items {
    public enum SpecialClass : sbyte {
        Cloak,
        Jammer,
        Overdrive
    }

    public static class SpecialClassExtensions {
        public static string Name(this SpecialClass cls) {
            return cls.ToString();
        }
    }

    /// <summary>
    /// A special device: raises Critical Chance, lowers Hull.
    /// </summary>
    public class SpecialItem : EquipmentItem {
        internal SpecialItem(sbyte cls, ShipClass ship, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip)
            : base(cls, 0, ship, rarity, durability, noDrop, bindOnEquip) {
        }

        public override ItemType Type {
            get { return ItemType.Special; }
        }

        public SpecialClass Class {
            get { return (SpecialClass)ClassValue; }
        }

        /// <summary>
        /// Returns the base's Ship, which is the ship value passed to SpecialCache.Get; the engine,
        /// harvester, storage and weapon kinds always pass ShipClass.None instead.
        /// </summary>
        public ShipClass RequiredShip {
            get { return Ship; }
        }

        /// <summary>
        /// Equals the number of SpecialClass members (Cloak, Jammer, Overdrive).
        /// </summary>
        protected override int ClassCount {
            get { return 3; }
        }

        protected override string ClassName {
            get { return Class.Name(); }
        }

        protected override string ProStat {
            get { return "Critical Chance"; }
        }

        protected override string ConStat {
            get { return "Hull"; }
        }
    }

    /// <summary>
    /// Special devices by their values (shared instances).
    /// </summary>
    public static class SpecialCache {
        public static SpecialItem Get(SpecialClass cls, ShipClass ship, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip) {
            // The cast relies on EquipmentItem.Get returning a SpecialItem for ItemType.Special;
            // any other type throws InvalidCastException.
            return (SpecialItem)EquipmentItem.Get(ItemType.Special, (sbyte)cls, 0, ship, rarity, durability, noDrop, bindOnEquip);
        }
    }
}
