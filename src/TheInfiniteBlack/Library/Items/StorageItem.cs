/*
 * Defines storage equipment: the StorageClass and a rank given to StorageCache.Get go through
 * EquipmentItem.Get into the base, and Class casts ClassValue back to the enum. Unlike engines and
 * harvesters, storage passes its rank on unchanged, while the ship class is always ShipClass.None.
 */
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Items {
    public enum StorageClass : sbyte {
        Hold,
        CargoBay,
        Vault
    }

    public static class StorageClassExtensions {
        public static string Name(this StorageClass cls) {
            return cls.ToString();
        }
    }

    /// <summary>
    /// Storage: raises Cargo Space, lowers Speed.
    /// </summary>
    public class StorageItem : EquipmentItem {
        /// <summary>
        /// The rank goes straight to the base; no range is checked here.
        /// </summary>
        internal StorageItem(sbyte cls, sbyte rank, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip)
            : base(cls, rank, ShipClass.None, rarity, durability, noDrop, bindOnEquip) {
        }

        public override ItemType Type {
            get { return ItemType.Storage; }
        }

        /// <summary>
        /// A plain cast, so a ClassValue outside 0–2 gives an unnamed StorageClass value.
        /// </summary>
        public StorageClass Class {
            get { return (StorageClass)ClassValue; }
        }

        /// <summary>
        /// Equals the number of StorageClass members (Hold, CargoBay, Vault).
        /// </summary>
        protected override int ClassCount {
            get { return 3; }
        }

        protected override string ClassName {
            get { return Class.Name(); }
        }

        protected override string ProStat {
            get { return "Cargo Space"; }
        }

        protected override string ConStat {
            get { return "Speed"; }
        }
    }

    /// <summary>
    /// Storage items by their values (shared instances).
    /// </summary>
    public static class StorageCache {
        public static StorageItem Get(StorageClass cls, sbyte rank, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip) {
            // The cast throws InvalidCastException if EquipmentItem.Get returns anything but a
            // StorageItem for ItemType.Storage.
            return (StorageItem)EquipmentItem.Get(ItemType.Storage, (sbyte)cls, rank, ShipClass.None, rarity, durability, noDrop, bindOnEquip);
        }
    }
}
