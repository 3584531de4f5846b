using System.Collections.Generic;
using TheInfiniteBlack.Library.Items;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The player's bank: money and banked items.
    /// </summary>
    public class ClientBank {
        private static int _lastChangeFlag;
        private List<EquipmentItem> _items = new List<EquipmentItem>();

        public int Credits { get; private set; }

        public int BlackDollars { get; private set; }

        public IEnumerable<EquipmentItem> Items {
            get { return _items; }
        }

        public int ItemCount {
            get { return _items.Count; }
        }

        /// <summary>
        /// Changes on every update from the server (never 0).
        /// </summary>
        public int LastChangeFlagID { get; private set; }

        internal void Set(int credits, int blackDollars, List<EquipmentItem> items) {
            Credits = credits;
            BlackDollars = blackDollars;
            _items = items;
            LastChangeFlagID = NextChangeFlag();
        }

        /// <summary>
        /// A new value from one increasing counter, so no two changes share a flag.
        /// </summary>
        internal static int NextChangeFlag() {
            return System.Threading.Interlocked.Increment(ref _lastChangeFlag);
        }
    }
}
