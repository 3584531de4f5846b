namespace TheInfiniteBlack.Library.Items {
    /// <summary>
    /// Item rarities, lowest first (callers compare them with &lt; and &gt;).
    /// </summary>
    public enum ItemRarity : sbyte {
        Invalid = sbyte.MinValue,
        Unknown = Invalid,
        Junk = 0,
        Common,
        Uncommon,
        Rare,
        UltraRare,
        Legendary,
        Precursor,
        Ultimate,
        Futura
    }

    public static class ItemRarityExtensions {
        private static readonly string[] Colors = { "9d9d9d", "ffffff", "1eff00", "0070dd", "a335ee", "ff8000", "e6cc80", "ff2020", "00ffff" };

        public static string Name(this ItemRarity rarity) {
            return rarity == ItemRarity.UltraRare ? "Ultra Rare" : rarity.ToString();
        }

        /// <summary>
        /// The opening colour tag of the rarity in library markup; the caller closes it.
        /// </summary>
        public static string GetMarkup(this ItemRarity rarity) {
            return Markup.Color(rarity >= ItemRarity.Junk && rarity <= ItemRarity.Futura ? Colors[(int)rarity] : "ffffff");
        }
    }
}
