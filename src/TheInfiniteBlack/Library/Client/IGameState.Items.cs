using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;

namespace TheInfiniteBlack.Library.Client {
    public partial interface IGameState {
        void DoItemEquip(EquipmentItem item);

        void DoItemUnequip(EquipmentItem item);

        void DoItemToBank(EquipmentItem item);

        void DoItemFromBank(EquipmentItem item);

        void DoItemJettison(EquipmentItem item);

        /// <summary>
        /// Scraps the item at the starport of the own sector.
        /// </summary>
        void DoItemSell(StarPort starPort, EquipmentItem item);

        void DoItemEngineer(EngineeringType type, EquipmentItem item);
    }
}
