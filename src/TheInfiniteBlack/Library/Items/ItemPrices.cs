namespace TheInfiniteBlack.Library.Items {
    /// <summary>
    /// What a starport asks for an item in BlackDollars: one per 250 credits of its worth.
    /// </summary>
    public static class ItemPrices {
        public static int BlackDollarValue(this EquipmentItem item) {
            return System.Math.Max(1, item.ActualCreditValue / 250);
        }
    }
}
