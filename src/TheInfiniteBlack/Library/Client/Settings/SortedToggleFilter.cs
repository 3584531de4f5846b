namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// One unit type in an entity-list column: whether the column shows it and its place in the
    /// column's order.
    /// </summary>
    public class SortedToggleFilter {
        public bool Value { get; set; }

        public int SortOrder { get; set; }
    }
}
