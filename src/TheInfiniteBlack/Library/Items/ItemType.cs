namespace TheInfiniteBlack.Library.Items {
    /// <summary>
    /// The kind of an item, which is also the ship slot it is equipped in. ToString is shown as the
    /// slot's label.
    /// </summary>
    public enum ItemType : sbyte {
        Invalid = sbyte.MinValue,
        Unknown = Invalid,
        Weapon = 0,
        Armor,
        Storage,
        Harvester,
        Engine,
        Computer,
        Special,
        Artifact,
        Collectible
    }

    public static class ItemTypeExtensions {
        public static string Name(this ItemType type) {
            return type.ToString();
        }
    }
}
