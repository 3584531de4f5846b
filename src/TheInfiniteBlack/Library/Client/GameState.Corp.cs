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
            corp.Alliance = GetAlliance(allianceName);
            if (corp.Alliance != null) {
                corp.Alliance.Add(corp, leader);
            }
        }

        /// <summary>
        /// The named alliance, made when first named; null for "".
        /// </summary>
        private ClientAlliance GetAlliance(string name) {
            if (string.IsNullOrEmpty(name)) {
                return null;
            }
            ClientAlliance alliance;
            if (!_alliances.TryGetValue(name, out alliance)) {
                alliance = new ClientAlliance();
                _alliances.Add(name, alliance);
            }
            return alliance;
        }
    }
}
