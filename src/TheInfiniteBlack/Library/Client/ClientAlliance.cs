using System.Collections.Generic;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// An alliance of corporations, led by one of them, with its home sector.
    /// </summary>
    public class ClientAlliance {
        private readonly List<ClientCorporation> _members = new List<ClientCorporation>();

        public ClientCorporation Leader { get; private set; }

        public IEnumerable<ClientCorporation> Members {
            get { return _members; }
        }

        /// <summary>
        /// The alliance's home sector.
        /// </summary>
        public Sector Location { get; internal set; }

        internal void Add(ClientCorporation corp, bool leader) {
            _members.Add(corp);
            if (leader) {
                Leader = corp;
            }
        }

        internal void Remove(ClientCorporation corp) {
            _members.Remove(corp);
            if (Leader == corp) {
                Leader = null;
            }
        }
    }
}
