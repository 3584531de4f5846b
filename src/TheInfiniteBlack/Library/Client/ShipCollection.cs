using System.Collections.Generic;
using TheInfiniteBlack.Library.Entities;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The ship classes the player owns (bought at a planet's factory); one of them is flown.
    /// </summary>
    public class ShipCollection {
        private readonly HashSet<ShipClass> _owned = new HashSet<ShipClass>();

        public bool this[ShipClass shipClass] {
            get { return _owned.Contains(shipClass); }
        }

        internal void Set(IEnumerable<ShipClass> owned) {
            _owned.Clear();
            _owned.UnionWith(owned);
        }
    }
}
