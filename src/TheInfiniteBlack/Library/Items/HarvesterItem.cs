/*
 * Defines harvester equipment: the HarvesterClass passed to HarvesterCache.Get is kept by the
 * EquipmentItem base as ClassValue, and Class casts it back. HarvesterCache.Get reaches
 * EquipmentItem.Get with ItemType.Harvester. Harvesters always have rank 0 and ShipClass.None, set
 * in both the constructor and the cache call.
 */
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Items {
    public enum HarvesterClass : sbyte {
        Drill,
        Scoop,
        Extractor
    }

    public static class HarvesterClassExtensions {
        public static string Name(this HarvesterClass cls) {
            return cls.ToString();
        }
    }

    /// <summary>
    /// A harvester: raises Harvest Rate, lowers Evasion.
    /// </summary>
    public class HarvesterItem : EquipmentItem {
        internal HarvesterItem(sbyte cls, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip)
            : base(cls, 0, ShipClass.None, rarity, durability, noDrop, bindOnEquip) {
        }

        public override ItemType Type {
            get { return ItemType.Harvester; }
        }

        /// <summary>
        /// A plain cast, so a ClassValue outside 0–2 gives an unnamed HarvesterClass value instead
        /// of failing.
        /// </summary>
        public HarvesterClass Class {
            get { return (HarvesterClass)ClassValue; }
        }

        /// <summary>
        /// Equals the number of HarvesterClass members (Drill, Scoop, Extractor).
        /// </summary>
        protected override int ClassCount {
            get { return 3; }
        }

        protected override string ClassName {
            get { return Class.Name(); }
        }

        protected override string ProStat {
            get { return "Harvest Rate"; }
        }

        protected override string ConStat {
            get { return "Evasion"; }
        }
    }

    /// <summary>
    /// Harvesters by their values (shared instances).
    /// </summary>
    public static class HarvesterCache {
        public static HarvesterItem Get(HarvesterClass cls, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip) {
            // The cast relies on EquipmentItem.Get returning a HarvesterItem for
            // ItemType.Harvester; any other type throws InvalidCastException.
            return (HarvesterItem)EquipmentItem.Get(ItemType.Harvester, (sbyte)cls, 0, ShipClass.None, rarity, durability, noDrop, bindOnEquip);
        }
    }
}
