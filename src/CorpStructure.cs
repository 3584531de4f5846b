/*
 * Produces one corporation's directory rows: a name heading, then the leaders, supers, officers,
 * members and recruits, each group under its own heading. Only members found in the online-player
 * lookup are listed. Setting the corporation renders its name with markup into the heading once.
 * Each GetPlayerInfos call fills the per-rank lists from the lookup, yields them in that fixed
 * order and clears them at the end, so the next call starts empty. A rank with no online members
 * produces no heading.
 */
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Unity;

public class CorpStructure
{
    readonly PlayerDirectoryCellInfo _corpNameHeading;
    readonly PlayerDirectoryCellInfo _leadersHeading;
    readonly PlayerDirectoryCellInfo _supersHeading;
    readonly PlayerDirectoryCellInfo _officersHeading;
    readonly PlayerDirectoryCellInfo _membersHeading;
    readonly PlayerDirectoryCellInfo _recruitsHeading;
    ClientCorporation _corp;

    /// <summary>
    /// This holds the online members of each rank during one enumeration. The five keys are added
    /// once in the constructor, and a player rank outside them makes the indexer throw.
    /// </summary>
    readonly Dictionary<CorpRankType, List<PlayerDirectoryCellInfo>> _rankLookup = new Dictionary<CorpRankType, List<PlayerDirectoryCellInfo>>();

    public CorpStructure(UnityEngine.Transform headingPrefab)
    {
        _corpNameHeading = new PlayerDirectoryCellInfo(headingPrefab, "> NO CORP <");
        _leadersHeading = new PlayerDirectoryCellInfo(headingPrefab, "- LEADERS -", "-LEADERS-");
        _supersHeading = new PlayerDirectoryCellInfo(headingPrefab, "- SUPERS -", "-SUPERS-");
        _officersHeading = new PlayerDirectoryCellInfo(headingPrefab, "- OFFICERS -", "-OFFICERS-");
        _membersHeading = new PlayerDirectoryCellInfo(headingPrefab, "- MEMBERS -", "-MEMBERS-");
        _recruitsHeading = new PlayerDirectoryCellInfo(headingPrefab, "- RECRUITS -", "-RECRUITS-");

        _rankLookup.Add(CorpRankType.Leader, new List<PlayerDirectoryCellInfo>());
        _rankLookup.Add(CorpRankType.Super, new List<PlayerDirectoryCellInfo>());
        _rankLookup.Add(CorpRankType.Officer, new List<PlayerDirectoryCellInfo>());
        _rankLookup.Add(CorpRankType.Member, new List<PlayerDirectoryCellInfo>());
        _rankLookup.Add(CorpRankType.Recruit, new List<PlayerDirectoryCellInfo>());
    }

    public ClientCorporation corporation
    {
        get { return _corp; }
        set
        {
            _corp = value;
            if (_corp == null) return;
            var sb = new System.Text.StringBuilder(256);
            // The name is appended with markup and converted for NGUI. The closing tags after it
            // end any colour, bold, italic, underline or strike markup it opened, so none of it
            // carries into later text.
            _corp.AppendName(sb, true);
            Markup.GetNGUI(sb);
            sb.Append("[-][-][-][/b][/i][/u][/s]");
            _corpNameHeading.SetDisplayText(sb.ToString());
        }
    }

    public IEnumerable<PlayerDirectoryCellInfo> GetPlayerInfos(Dictionary<int, PlayerDirectoryCellInfo> onlinePlayersLookup)
    {
        // The lists are filled lazily, on the first MoveNext. Without game state or a corporation,
        // the heading is reset and nothing is yielded, not even the heading.
        if (TibProxy.gameState != null && _corp != null)
        {
            var memberIds = _corp.Members.Select(m => m.ID);
            foreach (var playerId in memberIds)
            {
                // Members who are not online are skipped; only ids present in the lookup produce
                // rows.
                if (!onlinePlayersLookup.ContainsKey(playerId)) continue;
                var info = onlinePlayersLookup[playerId];
                // Grouping uses the rank on the shared cell info's player, and the same info
                // object from the lookup is yielded.
                _rankLookup[info.player.Rank].Add(info);
            }
        }
        else
        {
            _corpNameHeading.SetDisplayText("> NO CORP <");
            yield break;
        }

        yield return _corpNameHeading;

        if (_rankLookup[CorpRankType.Leader].Count > 0)
        {
            yield return _leadersHeading;
            foreach (var info in _rankLookup[CorpRankType.Leader])
            {
                yield return info;
            }
        }

        if (_rankLookup[CorpRankType.Super].Count > 0)
        {
            yield return _supersHeading;
            foreach (var info in _rankLookup[CorpRankType.Super])
            {
                yield return info;
            }
        }

        if (_rankLookup[CorpRankType.Officer].Count > 0)
        {
            yield return _officersHeading;
            foreach (var info in _rankLookup[CorpRankType.Officer])
            {
                yield return info;
            }
        }

        if (_rankLookup[CorpRankType.Member].Count > 0)
        {
            yield return _membersHeading;
            foreach (var info in _rankLookup[CorpRankType.Member])
            {
                yield return info;
            }
        }

        if (_rankLookup[CorpRankType.Recruit].Count > 0)
        {
            yield return _recruitsHeading;
            foreach (var info in _rankLookup[CorpRankType.Recruit])
            {
                yield return info;
            }
        }

        // This runs only after the caller enumerates to the end, so each enumeration must be
        // completed to leave the lists empty for the next call.
        ClearRankLookup();
    }

    void ClearRankLookup()
    {
        _rankLookup[CorpRankType.Leader].Clear();
        _rankLookup[CorpRankType.Super].Clear();
        _rankLookup[CorpRankType.Officer].Clear();
        _rankLookup[CorpRankType.Member].Clear();
        _rankLookup[CorpRankType.Recruit].Clear();
    }
}
