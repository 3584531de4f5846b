/*
 * Shows the player's current sector as two-digit, one-based coordinates, colored differently for
 * rift and normal space. Update polls the game state each frame and assigns the location to the
 * currentSector setter. The setter records a new value and raises _hasChanged only when the sector
 * text or the rift flag differs, and the label is rewritten only when that flag is set. OnEnable
 * encodes both colors and clears the label so the next Update redraws it.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using UnityEngine;

using Logger = TheInfiniteBlack.Library.Log;

namespace TheInfiniteBlack.Unity
{
    [RequireComponent(typeof(UILabel))]
    public class CurrentSectorText : MonoBehaviour
    {
        public Color normalSpace;
        public Color riftSpace;

        #region [ Private Variables ]
        private int _x;
        private int _y;
        private string _currentSector;
        private bool _isRift;
        private bool _hasChanged;

        private string _encodedNormalSpaceColor;
        private string _encodedRiftColor;
        private UILabel _label;
        #endregion

        #region [ Private Properties ]
        public Sector currentSector
        {
            set
            {
                var targetString = value.ToString();
                // Compares the sector's string form together with the rift flag, so an unchanged
                // location costs no label update.
                if (_currentSector.Equals(targetString) && _isRift == value.Rift)
                {
                    return;
                }
                _currentSector = targetString;
                _isRift = value.Rift;
                _x = value.X;
                _y = value.Y;
                _hasChanged = true;
            }
        }

        private string formattedCurrentSector
        {
            get
            {
                // The encoded color in brackets acts as an NGUI color tag. Coordinates are shifted
                // to start at one, so X 4, Y 11 shows as 05/12.
                return string.Format("[{0}][{1:D2}/{2:D2}]", _isRift ? _encodedRiftColor : _encodedNormalSpaceColor, _x + 1, _y + 1);
            }
        }
        #endregion

        #region [ Unity Event Handlers ]

        private void OnEnable()
        {
            if (!_label)
            {
                _label = GetComponent<UILabel>();
            }
            _encodedNormalSpaceColor = NGUIText.EncodeColor(normalSpace);
            _encodedRiftColor = NGUIText.EncodeColor(riftSpace);

            // This also makes sure the cached string is not null before the setter calls Equals on
            // it.
            _currentSector = string.Empty;
            _label.text = string.Empty;
            _hasChanged = true;
        }

        private void Update()
        {
            if ((null == TibProxy.gameState) || (null == TibProxy.gameState.MyLoc))
            {
                return;
            }

            currentSector = TibProxy.gameState.MyLoc;

            if (_hasChanged)
            {
                _hasChanged = false;
                _label.text = formattedCurrentSector;
            }
        }
        #endregion
    }
}
