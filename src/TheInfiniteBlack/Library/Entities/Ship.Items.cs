using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library.Items;

namespace TheInfiniteBlack.Library.Entities {
    public partial class Ship {
        private List<EquipmentItem> _inventory = new List<EquipmentItem>();
        private readonly Dictionary<ItemType, EquipmentItem> _equipped = new Dictionary<ItemType, EquipmentItem>();

        /// <summary>
        /// Every item aboard, the equipped ones included. Each change from the server makes a new
        /// list, so a new reference tells that the inventory changed.
        /// </summary>
        public List<EquipmentItem> Inventory {
            get { return _inventory; }
        }

        /// <summary>
        /// The item in the slot of that type, or null.
        /// </summary>
        public EquipmentItem GetEquippedItem(ItemType slot) {
            EquipmentItem item;
            return _equipped.TryGetValue(slot, out item) ? item : null;
        }

        /// <summary>
        /// Applies the items aboard from the server (equipped ones are in the inventory too); the
        /// used equip points follow the equipped items.
        /// </summary>
        internal void SetItems(List<EquipmentItem> inventory, IEnumerable<EquipmentItem> equipped) {
            _inventory = inventory;
            _equipped.Clear();
            foreach (var item in equipped) {
                _equipped[item.Type] = item;
            }
            _usedEP = _equipped.Values.Sum(i => i.EPCost);
            Changed();
        }
    }
}
