namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// One kind of entity in a list column: shown or not, and its place in the column's order.
    /// </summary>
    public class SortedToggleFilter {
        public bool Value { get; set; }

        public int SortOrder { get; set; }
    }
}
