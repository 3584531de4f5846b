namespace TheInfiniteBlack.Library {
    /// <summary>
    /// Starport prices and research values of the resources. A starport sells a unit for its unit
    /// price and buys it back for half that.
    /// </summary>
    public static class ResourceTypeExtensions {
        private static readonly int[] UnitPrice = { 10, 15, 5, 25, 50 };
        private static readonly int[] UnitResearch = { 1, 1, 1, 2, 5 };

        public static int BuyCost(this ResourceType type, int quantity) {
            return UnitPrice[(int)type] * quantity;
        }

        public static int SellValue(this ResourceType type, int quantity) {
            return UnitPrice[(int)type] / 2 * quantity;
        }

        /// <summary>
        /// Research units (RU) a donation of this many units gives.
        /// </summary>
        public static int ResearchUnitValue(this ResourceType type, int quantity) {
            return UnitResearch[(int)type] * quantity;
        }
    }
}
