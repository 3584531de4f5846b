using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// A corporation; its members are the known players who belong to it.
    /// </summary>
    public class ClientCorporation {
        private readonly IGameState _state;

        public ClientCorporation(IGameState state, string name) {
            _state = state;
            Name = name;
        }

        public string Name { get; private set; }

        public ClientAlliance Alliance { get; internal set; }

        public bool IsAllianceLeader {
            get { return Alliance != null && Alliance.Leader == this; }
        }

        public IEnumerable<ClientPlayer> Members {
            get { return _state.Players.Values.Where(p => p.MyCorporation == this); }
        }

        /// <summary>
        /// Appends the name; with markup, in bold.
        /// </summary>
        public void AppendName(StringBuilder sb, bool markup) {
            if (markup) {
                sb.Append(Markup.Bold).Append(Name).Append(Markup.EndBold);
            }
            else {
                sb.Append(Name);
            }
        }

        public override string ToString() {
            return Name;
        }
    }
}
