using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// Starport trade, the ship factory, terraforming and garrisons. Resources go in the order
    /// organics, gas, metals, radioactives, dark matter.
    /// </summary>
    public partial interface IGameState {
        /// <summary>
        /// The ship classes the player owns.
        /// </summary>
        ShipCollection Ships { get; }

        /// <summary>
        /// The class is sold for that currency by the own sector's planet, is not owned yet, and
        /// the player has the price.
        /// </summary>
        bool CanBuyShip(ShipClass shipClass, CurrencyType currency);

        void DoResourcesBuy(int organics, int gas, int metals, int radioactives, int darkMatter);

        void DoResourcesSell(int organics, int gas, int metals, int radioactives, int darkMatter);

        void DoResourcesSellAll();

        void DoResourcesSellAllExceptMetals();

        void DoItemBuy(StarPort starPort, EquipmentItem item, CurrencyType currency);

        void DoBuyShip(ShipClass shipClass, CurrencyType currency);

        void DoSwapShips(ShipClass shipClass);

        /// <summary>
        /// Donates all of the ship's resource of that type to the planet or garrison.
        /// </summary>
        void DoDevelopment(PlayerCombatEntity target, ResourceType resource);

        /// <summary>
        /// Donates BlackDollars to the planet or garrison.
        /// </summary>
        void DoDevelopment(PlayerCombatEntity target, int blackDollars);

        void DoResearch(TechnologyType tech);

        void DoItemToGarrison(EquipmentItem item);

        void DoItemFromGarrison(EquipmentItem item);
    }
}
