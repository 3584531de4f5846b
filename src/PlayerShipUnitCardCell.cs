/*
 * Card cell for a player ship whose property setters push each value straight into its widgets:
 * level goes to the level label, shipClass to the ship sprite and type label, isPvP to the
 * inherited title label's color, and isSpecialVisible to the special item sprite's GameObject.
 * ResetVisuals clears the labels and routes both flags through their setters, so the title color
 * and the sprite visibility are restored too.
 */
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class PlayerShipUnitCardCell : CombatUnitCardCell
{ 
    public UISprite shipSprite;
    public UISprite techSprite;
    public UISprite specialItemSprite;

    public UILabel levelLabel;
    public UILabel shipTypeLabel;
    public Color pvpTitleColor;
    public Color defaultTitleColor;

    public string shipSpritePrefix = "entity_ship_";

    private float _level;
    private ShipClass _shipClass;
    private bool _isPvP;
    private bool _isSpecialVisible;

    public float level {
        get{
            return _level;
        }
        set{
            _level = value;
            // The level always shows two decimals, so a level of 7.5 displays as "Lv 7.50".
            levelLabel.text = string.Format("Lv {0:0.00}", _level);
        }
    }

    public ShipClass shipClass{
        get{
            return _shipClass;
        }
        set{
            _shipClass = value;
            shipSprite.spriteName = string.Format("{0}{1}",shipSpritePrefix,((int)_shipClass));
            shipTypeLabel.text = _shipClass.Name();
        }
    }

    public bool isPvP{
        get{
            return _isPvP;
        }
        set{
            _isPvP = value;
            titleLabel.color = (_isPvP) ? pvpTitleColor : defaultTitleColor;
        }
    }

    public bool isSpecialVisible{
        get{
            return _isSpecialVisible;
        }
        set{
            _isSpecialVisible = value;
            specialItemSprite.cachedGameObject.SetActive(_isSpecialVisible);
        }
    }

    public override void ResetVisuals(){
        base.ResetVisuals();

        levelLabel.text = string.Empty;
        shipTypeLabel.text = string.Empty;
        isPvP = false;  
        isSpecialVisible = false;
    }
}
