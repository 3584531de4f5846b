namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// Display names and equip points of the ship classes.
    /// </summary>
    public static class ShipClassExtensions {
        /// <summary>
        /// The class's name as shown on cards: the enum name with its first letter capital and the
        /// rest lower case for the player classes.
        /// </summary>
        public static string Name(this ShipClass shipClass) {
            var name = shipClass.ToString();
            if (shipClass > ShipClass.TYRANT || name.Length < 2) {
                return name;
            }
            return name.Substring(0, 1) + name.Substring(1).ToLowerInvariant();
        }

        /// <summary>
        /// Equip points a ship of this class has at level 0: 10, two more per class number.
        /// </summary>
        public static int BaseEquipPoints(this ShipClass shipClass) {
            return shipClass >= ShipClass.AXON && shipClass <= ShipClass.TYRANT ? 10 + 2 * (int)shipClass : 10;
        }
    }
}
