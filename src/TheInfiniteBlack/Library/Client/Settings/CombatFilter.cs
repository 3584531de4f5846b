namespace TheInfiniteBlack.Library.Client.Settings {
    /// <summary>
    /// Which combat events a view shows: by the units involved and by the kind of attack.
    /// </summary>
    public class CombatFilter {
        public CombatFilter() {
            Units = new UnitFilter();
            Attacks = new AttackFilter();
        }

        public UnitFilter Units { get; set; }

        public AttackFilter Attacks { get; set; }

        internal void SetAll(bool value) {
            Units.SetAll(value);
            Attacks.SetAll(value);
        }
    }
}
