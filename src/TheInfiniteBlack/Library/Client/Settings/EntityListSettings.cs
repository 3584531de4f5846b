namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// How the entity lists behave.
    /// </summary>
    public class EntityListSettings {
        /// <summary>
        /// Hide the lists while the map is dragged.
        /// </summary>
        public bool HideOnMapScroll { get; set; }
    }
}
