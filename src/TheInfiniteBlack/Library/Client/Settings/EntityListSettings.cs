namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// The entity list columns (A on, the others off by default), their scale, and what a tap on a
    /// card does.
    /// </summary>
    public class EntityListSettings {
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

        /// <summary>
        /// A tap on a card of another side attacks it.
        /// </summary>
        public bool TapToAttack { get; set; }

        /// <summary>
        /// A tap on a card of the own side repairs it.
        /// </summary>
        public bool TapToRepair { get; set; }

        public float Scale { get; set; }

        public void Reset() {
            ColumnA.Reset(true);
            ColumnB.Reset(false);
            ColumnC.Reset(false);
            ColumnD.Reset(false);
            HideOnMapScroll = false;
            TapToAttack = true;
            TapToRepair = true;
            Scale = 1f;
        }
    }
}
