namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// Terraforming: what a research unit is worth to a planet of a class (progress runs from 0 to 1
    /// to the next class), and which factory ships it builds (four more classes per stage; Earth
    /// and Advanced build all).
    /// </summary>
    public static class PlanetClassExtensions {
        public static float ResearchUnitProgressValue(this PlanetClass planetClass) {
            return 0.01f / (1 << (int)planetClass);
        }

        public static bool CanBuildShip(this PlanetClass planetClass, ShipClass shipClass) {
            return shipClass >= ShipClass.AXON && shipClass <= ShipClass.TYRANT
                && (planetClass >= PlanetClass.Advanced || (int)shipClass < 4 * ((int)planetClass + 1));
        }
    }
}
