/*
 * Defines engine equipment: the EngineClass given to EngineCache.Get is stored by the
 * EquipmentItem base as ClassValue and read back as the enum through Class. EngineCache.Get
 * reaches EquipmentItem.Get with ItemType.Engine. Engines always carry rank 0 and ShipClass.None,
 * in both the constructor and the cache call.
 */
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Items {
    public enum EngineClass : sbyte {
        Thruster,
        Ion,
        Warp
    }

    public static class EngineClassExtensions {
        public static string Name(this EngineClass cls) {
            return cls.ToString();
        }
    }

    /// <summary>
    /// An engine: raises Speed, lowers Hull.
    /// </summary>
    public class EngineItem : EquipmentItem {
        internal EngineItem(sbyte cls, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip)
            : base(cls, 0, ShipClass.None, rarity, durability, noDrop, bindOnEquip) {
        }

        public override ItemType Type {
            get { return ItemType.Engine; }
        }

        /// <summary>
        /// A plain cast, so a ClassValue outside 0–2 yields an unnamed EngineClass value rather
        /// than an error.
        /// </summary>
        public EngineClass Class {
            get { return (EngineClass)ClassValue; }
        }

        /// <summary>
        /// Equals the number of EngineClass members (Thruster, Ion, Warp).
        /// </summary>
        protected override int ClassCount {
            get { return 3; }
        }

        protected override string ClassName {
            get { return Class.Name(); }
        }

        protected override string ProStat {
            get { return "Speed"; }
        }

        protected override string ConStat {
            get { return "Hull"; }
        }
    }

    /// <summary>
    /// Engines by their values (shared instances).
    /// </summary>
    public static class EngineCache {
        public static EngineItem Get(EngineClass cls, ItemRarity rarity, int durability, bool noDrop, bool bindOnEquip) {
            // The cast assumes EquipmentItem.Get returns an EngineItem for ItemType.Engine; any
            // other type would throw InvalidCastException here.
            return (EngineItem)EquipmentItem.Get(ItemType.Engine, (sbyte)cls, 0, ShipClass.None, rarity, durability, noDrop, bindOnEquip);
        }
    }
}
