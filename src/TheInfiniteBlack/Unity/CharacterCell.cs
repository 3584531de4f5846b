/*
 * One pooled list row that shows an account's character (name, level, ship, corporation, last
 * login, hardcore flag) behind a UIToggle. Awake caches the components and disables the toggle; a
 * spawn resets the color and subscribes OnToggleChanged; the owner assigns toggleGroup, which
 * enables the toggle, then calls Initialize to fill the labels. Toggle changes tween a color group
 * through the color controller. A despawn clears listeners, forces the toggle off and blanks the
 * labels so the instance can be reused.
 */
using System;
using System.Globalization;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity
{
    [RequireComponent(typeof(UISpriteColorGroupController))]
    [RequireComponent(typeof(UIToggle))]
    public class CharacterCell : MonoBehaviour
    {
        #region Configurable inspector values
        public UILabel accountNameLabel;
        public UILabel corpLabel;
        public UILabel lastLoginLabel;
        public UILabel levelLabel;
        public UILabel shipTypeLabel;
        public UILabel hardCoreLabel;
        public UISprite shipSprite;
        public string shipSpritePrefix = "entity_ship_";
        public int focusedColorGroup = 0;
        public float focusDuration;
        public Color focusedColor;
        public Color normalColor;
        #endregion
        #region Publically accessible public fields
        /// <summary>
        /// Set from the attached UIToggle in Awake.
        /// </summary>
        public UIToggle toggle { get; private set; }

        /// <summary>
        /// Setting a group also re-enables the toggle, which Awake and OnDespawned leave disabled,
        /// so a cell becomes selectable only once its owner assigns a group.
        /// </summary>
        public int toggleGroup 
        { 
            get
            { 
                return toggle.group;
            }
            set
            {
                toggle.group = value;
                toggle.enabled = true;
            }
        }
        #endregion
        #region Publically exposed derived data
        public string accountName
        {
            get { return _charInfo.accountName; }
        }

        public string accountPassword
        {
            get { return _charInfo.accountPassword; }
        }

        public bool isPasswordSaved
        {
            get { return _charInfo.isPasswordSaved; }
        }
        #endregion

        #region Private fields
        private AccountCharacterTuple _charInfo;
        private UISpriteColorGroupController _colorController;
        #endregion

        #region Public methods
        public void Initialize(AccountCharacterTuple charInfo)
        {
            name = charInfo.accountName;
            _charInfo = charInfo;
            accountNameLabel.text = charInfo.accountName;
            // show level with only 2 decimals of percision
            levelLabel.text = charInfo.character.Level.ToString(CultureInfo.InvariantCulture);
            // This overwrites the text set on the line above; {0:0.00} gives two decimals, so a
            // level of 12.5 shows as 12.50.
            levelLabel.text = string.Format("{0:0.00}", charInfo.character.Level);
            shipTypeLabel.text = charInfo.character.Ship.ToString();
            corpLabel.text = string.IsNullOrEmpty(charInfo.character.Corporation)
                ? string.Empty
                : charInfo.character.Corporation;
            // DateTime.MinValue stands for no recorded activity and shows as a blank; any other
            // value shows as month/day/two-digit year.
            lastLoginLabel.text = DateTime.MinValue.Equals(charInfo.character.LastActivity)
                ? string.Empty
                : string.Format("{0:MM/dd/yy}", charInfo.character.LastActivity);

            var curShip = charInfo.character.Ship;
            // These three classes get no sprite, and the hardcore label is set only in the else
            // branch, so for them it keeps its current state, which OnDespawned sets to hidden.
            if (curShip.Equals(ShipClass.RCCHEATER) || curShip.Equals(ShipClass.None) || curShip.Equals(ShipClass.CentaurAccelerator))
            {
                shipSprite.enabled = false;
            }
            else
            {
                hardCoreLabel.enabled = charInfo.account.Hardcore;
                // The sprite name is the prefix plus the enum's numeric value: a class with value
                // 3 gives "entity_ship_3".
                shipSprite.spriteName = string.Format("{0}{1}", shipSpritePrefix, (int) curShip);
                shipSprite.enabled = true;
            }
        }
        
        public void OnPress (bool isPressed)
        {
			// Pressing a cell that is already on re-raises onChange with UIToggle.current set, so
			// listeners get a callback although the value does not change; current is cleared
			// right after.
			if (isPressed && toggle.value)
			{
				UIToggle.current = toggle;
				EventDelegate.Execute(toggle.onChange);
				UIToggle.current = null;
			}
        }
        #endregion

        #region Private methods
        private void Awake()
        {
            if (!_colorController)
            {
                _colorController = GetComponent<UISpriteColorGroupController>();
            }
            if (!toggle)
            {
                toggle = GetComponent<UIToggle>();
            }            

            // Keeps the cell from being toggled until toggleGroup is assigned.
            toggle.enabled = false;
        }

        /// <summary>
        /// called on spawn pool object spawned
        /// </summary>
        private void OnSpawned()
        {
            Library.Log.D(this, "OnSpawned");

            // triggers normal color.
            _colorController.SetColor(focusedColorGroup, 0.0f, normalColor);

            // Added on each spawn. OnDespawned's onChange.Clear removes it along with any other
            // listeners, such as the selection callback KnownServerCharacters adds.
            EventDelegate.Add(toggle.onChange, OnToggleChanged);
        }

        /// <summary>
        /// called on spawn pool object despawned
        /// </summary>
        private void OnDespawned()
        {
            Library.Log.D(this, "OnDespawned");
            toggle.onChange.Clear();
            toggle.enabled = false;
            // Allowing "none" for a moment lets the grouped toggle be switched off. The flag is
            // restored straight after.
            toggle.optionCanBeNone = true;
            toggle.value = false;
            toggle.optionCanBeNone = false;
            _colorController.SetColor(focusedColorGroup, 0.0f, normalColor);

            hardCoreLabel.enabled = false;
            accountNameLabel.text = string.Empty;
            levelLabel.text = string.Empty;
            levelLabel.text = string.Empty;
            shipTypeLabel.text = string.Empty;
            corpLabel.text = string.Empty;
            lastLoginLabel.text = string.Empty;

            // Initialize renames the object to the account name, so this restores a neutral name
            // for the pool.
            name = "Clone";
        }

        private void OnToggleChanged()
        {
            if (toggle.value)
            {
                // Uses focusDuration to tween the color, unlike the zero-duration resets on spawn
                // and despawn.
                _colorController.SetColor(focusedColorGroup, focusDuration, focusedColor);
            }
            else
            {
                _colorController.SetColor(focusedColorGroup, focusDuration, normalColor);
            }
        }
        #endregion
    }
}
