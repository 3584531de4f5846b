using System.Collections.Generic;
using TheInfiniteBlack.Library.Items;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The player's bank: credits, BlackDollars and the items kept there. The change flag moves
    /// on every update from the server.
    /// </summary>
    public class ClientBank {
        private List<EquipmentItem> _items = new List<EquipmentItem>();

        public int Credits { get; internal set; }

        public int BlackDollars { get; internal set; }

        public int ItemCount { get; internal set; }

        public IEnumerable<EquipmentItem> Items {
            get { return _items; }
        }

        public int LastChangeFlagID { get; internal set; }

        internal void SetItems(List<EquipmentItem> items) {
            _items = items;
        }
    }
}
