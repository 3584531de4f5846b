using System.Collections.Generic;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Items;

namespace TheInfiniteBlack.Library.Entities {
    /// <summary>
    /// A starport, where ships trade and repair.
    /// </summary>
    public class StarPort : Entity {
        public StarPort(IGameState state, int id) : base(state, id) {
        }

        public override EntityType Type {
            get { return EntityType.StarPort; }
        }

        /// <summary>
        /// The items it sells.
        /// </summary>
        public List<EquipmentItem> Inventory { get; private set; } = new List<EquipmentItem>();

        internal void SetInventory(List<EquipmentItem> items) {
            Inventory = items;
            Changed();
        }
    }
}
