/*
 * Builds the alliance part of a player directory as one flat sequence of cell infos. The sequence
 * is an alliance heading, then the leader corporation's rows, then the other member corporations'
 * rows in ascending name order. Each corporation is wrapped in a CorpStructure, which yields its
 * own heading and its online players grouped by rank. The CorpStructure list is rebuilt only when
 * the alliance differs from the one cached on the last call, so repeated enumerations reuse it.
 */
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class AllianceStructure
{
    ClientAlliance _alliance;
    CorpStructure _allianceLeader;
    readonly List<CorpStructure> _corpList = new List<CorpStructure>();
    readonly PlayerDirectoryCellInfo _allianceNameHeading;
    readonly Transform _headingPrefab;
    ClientAlliance _lastAlliance;

    public AllianceStructure(Transform headingPrefab)
    {
        _allianceNameHeading = new PlayerDirectoryCellInfo(headingPrefab, "> NO ALLIANCE <");
        _headingPrefab = headingPrefab;
    }

    public ClientAlliance alliance
    {
        get { return _alliance; }
        set
        {
            _alliance = value;
            if (_alliance == null) return;
            
            // Leaders get the two-argument display text and other ranks get a single string. This
            // requires gameState and MyPlayer to be non-null whenever a non-null alliance is
            // assigned.
            if (TibProxy.gameState.MyPlayer.Rank == CorpRankType.Leader)
            {
                _allianceNameHeading.SetDisplayText("- ALLIANCE -", "-ALLIANCE-");
            }
            else
            {
                _allianceNameHeading.SetDisplayText("- ALLIANCE -");
            }
        }
    }

    public IEnumerable<PlayerDirectoryCellInfo> GetPlayerInfos(Dictionary<int, PlayerDirectoryCellInfo> onlinePlayersLookup)
    {
        // A rebuild happens when nothing is cached or the assigned alliance is not the cached one.
        // Otherwise the existing corporation wrappers are enumerated again.
        if (_lastAlliance == null || _lastAlliance != alliance)
        {
            _corpList.Clear();

            if (alliance == null)
            {
                _allianceNameHeading.SetDisplayText("> NO ALLIANCE <");
                // Clearing the cache means any later non-null alliance always triggers a rebuild.
                _lastAlliance = null;
                yield return _allianceNameHeading;
                yield break;
            }

            _allianceLeader = new CorpStructure(_headingPrefab) { corporation = alliance.Leader };

            // The leader corporation already has its own wrapper above, so it is filtered out here
            // to keep it from being listed twice.
            foreach (var memberCorp in from m in alliance.Members where m.IsAllianceLeader == false orderby m.Name ascending select m)
            {
                var corpOrg = new CorpStructure(_headingPrefab) { corporation = memberCorp };
                _corpList.Add(corpOrg);
            }

            _lastAlliance = alliance;
        }

        yield return _allianceNameHeading;

        foreach (var info in _allianceLeader.GetPlayerInfos(onlinePlayersLookup))
        {
            yield return info;
        }

        foreach (var member in _corpList)
        {
            foreach (var info in member.GetPlayerInfos(onlinePlayersLookup))
            {
                yield return info;
            }
        }
    }
}
