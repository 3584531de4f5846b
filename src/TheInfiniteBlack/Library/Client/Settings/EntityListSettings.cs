namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// The entity lists beside the map: four columns, what a tap on a unit does, hiding while the
    /// map scrolls, and the lists' scale.
    /// </summary>
    public class EntityListSettings {
        public const float DefaultScale = 1f;

        public EntityListSettings() {
            ColumnA = new SortedUnitFilter();
            ColumnB = new SortedUnitFilter();
            ColumnC = new SortedUnitFilter();
            ColumnD = new SortedUnitFilter();
            Reset();
        }

        public SortedUnitFilter ColumnA { get; set; }

        public SortedUnitFilter ColumnB { get; set; }

        public SortedUnitFilter ColumnC { get; set; }

        public SortedUnitFilter ColumnD { get; set; }

        public bool HideOnMapScroll { get; set; }

        public bool TapToAttack { get; set; }

        public bool TapToRepair { get; set; }

        public float Scale { get; set; }

        /// <summary>
        /// Two columns shown, every type in the default order; a tap attacks enemies and repairs
        /// friends.
        /// </summary>
        internal void Reset() {
            ColumnA.Reset(true);
            ColumnB.Reset(true);
            ColumnC.Reset(false);
            ColumnD.Reset(false);
            HideOnMapScroll = false;
            TapToAttack = true;
            TapToRepair = true;
            Scale = DefaultScale;
        }
    }
}
