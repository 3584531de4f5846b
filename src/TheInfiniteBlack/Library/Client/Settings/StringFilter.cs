namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// One entry of an editable name list (friends, ignored players).
    /// </summary>
    public class StringFilter {
        public string Value { get; set; }
    }
}
