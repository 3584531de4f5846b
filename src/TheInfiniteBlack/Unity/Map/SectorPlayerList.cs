/*
 * Shows the players in a sector as colored names on a UILabel, grouped friends first, then
 * enemies, then neutrals. Three hash sets keep each player in exactly one group across calls:
 * UpdatePlayerNames drops players no longer present, moves each remaining player to the set for
 * its current relation, and rebuilds the label text from the sets. Awake must run before any
 * update, as it caches the label and encodes the three colors into NGUI color tags, and spawning
 * or despawning clears the sets and the label.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using UnityEngine;

namespace TheInfiniteBlack.Unity.Map
{
    /// <summary>
    /// List of Player names
    /// </summary>
    [RequireComponent(typeof(UILabel))]
    public class SectorPlayerList : MonoBehaviour
    {
        public bool debug = false;

        /// <summary>
        /// How many lines to display per relation type?
        /// </summary>
        public int maxLinesPerRelation = 4;

        /// <summary>
        /// Not read by the shown code.
        /// </summary>
        public UICamera mapCamera;
        
        public Color friend;
        public Color neutral;
        public Color enemy;
        private UILabel _label;

        private string _text;
        private string _neutralColor;
        private string _enemyColor;
        private string _friendColor;

        /// <summary>
        /// Set iteration order decides which names are shown when the limit cuts a group off.
        /// </summary>
        private readonly HashSet<ClientPlayer> _friendPlayers = new HashSet<ClientPlayer>();
        private readonly HashSet<ClientPlayer> _neutralPlayers = new HashSet<ClientPlayer>();
        private readonly HashSet<ClientPlayer> _enemyPlayers = new HashSet<ClientPlayer>();

        public int depth
        {
            get { return _label.depth; }
            set { _label.depth = value; }
        }

        public float alpha
        {
            get { return _label.alpha; }
            set { _label.alpha = value; }
        }

        /// <summary>
        /// Updates Colored Player Names collections
        /// </summary>
        public void UpdatePlayerNames(IEnumerable<ClientPlayer> players)
        {
            // Materializes the input once (reusing it if already an array) so it can be
            // intersected and looped over; removal depends on ClientPlayer equality.
            _label.text = string.Empty;

            // remove missing
            var clientPlayers = players as ClientPlayer[] ?? players.ToArray();
            _friendPlayers.IntersectWith(clientPlayers);
            _neutralPlayers.IntersectWith(clientPlayers);
            _enemyPlayers.IntersectWith(clientPlayers);

            // place in hashset
            for (var i = 0; i < clientPlayers.Length;i++)
            {
                var player = clientPlayers[i];
                // Players with any other relation value are not added to any set.
                switch (player.Relation)
                {
                case RelationType.Friend:
                        if (!_friendPlayers.Contains(player)) _friendPlayers.Add(player);
                        if (_neutralPlayers.Contains(player)) _neutralPlayers.Remove(player);
                        if (_enemyPlayers.Contains(player)) _enemyPlayers.Remove(player);
                    break;
                case RelationType.Neutral:
                        if (_friendPlayers.Contains(player)) _friendPlayers.Remove(player);
                        if (!_neutralPlayers.Contains(player)) _neutralPlayers.Add(player);
                        if (_enemyPlayers.Contains(player)) _enemyPlayers.Remove(player);
                    break;
                case RelationType.Enemy:
                        if (_friendPlayers.Contains(player)) _friendPlayers.Remove(player);
                        if (_neutralPlayers.Contains(player)) _neutralPlayers.Remove(player);
                        if (!_enemyPlayers.Contains(player)) _enemyPlayers.Add(player);
                    break;
                }
            }

            var sb = new StringBuilder(100);
            // append to text
            var totalShown = 0;
            foreach (var ply in _friendPlayers)
			{
                if (totalShown < maxLinesPerRelation)
                {
                    sb.AppendFormat("[{0}]{1}", _friendColor, ply.Name);
                    totalShown++;
                    // A newline follows each name only while more lines are allowed, so the last
                    // shown name ends without one.
                    if (totalShown < maxLinesPerRelation) sb.AppendLine();
                }
                else
                {
                    // Friends are listed first, so the remainder is the count minus totalShown;
                    // with a limit of 4 and 6 friends this writes "... 2 more".
                    var diff = _friendPlayers.Count - totalShown;
                    if (diff > 0)
                    {
                        sb.AppendFormat("\n... {0} more", diff);
                        if (_enemyPlayers.Count > 0 || _neutralPlayers.Count > 0) sb.AppendLine();
                    }
                    break;
                }
            }
            var shownBefore = totalShown;
            foreach (var ply in _enemyPlayers)
            {
                if (totalShown < maxLinesPerRelation)
                {
                    sb.AppendFormat("[{0}]{1}", _enemyColor, ply.Name);
                    totalShown++;
                    if (totalShown < maxLinesPerRelation) sb.AppendLine();
                }
                else
                {
                    // With a limit of 4, 2 friends and 5 enemies, two enemies fit, and the third
                    // gives diff = 5 - (4 - 2) = 3, so "... 3 more".
                    var diff = _enemyPlayers.Count - (totalShown - shownBefore);
                    if(diff > 0)
                    {
                        sb.AppendFormat("\n... {0} more", diff);
                    }
                    if (_neutralPlayers.Count > 0) sb.AppendLine();
                    break;
                }
            }
            shownBefore = totalShown;
            foreach (var ply in _neutralPlayers)
            {
                if (totalShown < maxLinesPerRelation)
                {
                    sb.AppendFormat("[{0}]{1}", _neutralColor, ply.Name);
                    totalShown++;
                    if (totalShown < maxLinesPerRelation) sb.AppendLine();
                }
                else
                {
                    // When earlier groups already filled the limit, shownBefore equals totalShown
                    // and the whole neutral count is reported as more.
                    var diff = _neutralPlayers.Count - (totalShown - shownBefore);
                    if (diff > 0)
                    {
                        sb.AppendLine();
                        sb.AppendFormat("\n... {0} more", diff);
                    }
                    break;
                }
            }
            _label.text = sb.ToString();
        }

        void OnEnable()
        {
            // Restores the cached text on re-enable only when some was stored.
            if (string.IsNullOrEmpty(_text)) return;
            _label.text = _text;
        }

        void Awake()
        {
            // Colors are encoded once here, so inspector changes made later are not picked up.
            _neutralColor = NGUIText.EncodeColor(neutral);
            _enemyColor = NGUIText.EncodeColor(enemy);
            _friendColor = NGUIText.EncodeColor(friend);
            _label = GetComponent<UILabel>();
        }

        /// <summary>
        /// Clears text and sets so a pooled instance shows nothing from its previous use.
        /// </summary>
        void OnSpawned()
        {
            _text = string.Empty;
            _label.text = string.Empty;
            _friendPlayers.Clear();
            _neutralPlayers.Clear();
            _enemyPlayers.Clear();
        }

        void OnDespawned()
        {
            _text = string.Empty;
            _label.text = string.Empty;
            _friendPlayers.Clear();
            _neutralPlayers.Clear();
            _enemyPlayers.Clear();
        }
    }
}
