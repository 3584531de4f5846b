using System.Collections.Generic;

namespace TheInfiniteBlack.Library.Client {
    /// <summary>
    /// The alliances of the corporations the client knows.
    /// </summary>
    public partial class GameState {
        private readonly Dictionary<string, ClientAlliance> _alliances = new Dictionary<string, ClientAlliance>();

        /// <summary>
        /// Moves the corporation into the named alliance ("" for none), as its leader or a member.
        /// </summary>
        private void ApplyCorp(ClientCorporation corp, string allianceName, bool leader) {
            if (corp.Alliance != null) {
                corp.Alliance.Remove(corp);
            }
            corp.Alliance = null;
            if (string.IsNullOrEmpty(allianceName)) {
                return;
            }
            ClientAlliance alliance;
            if (!_alliances.TryGetValue(allianceName, out alliance)) {
                alliance = new ClientAlliance();
                _alliances.Add(allianceName, alliance);
            }
            alliance.Add(corp, leader);
            corp.Alliance = alliance;
        }
    }
}
