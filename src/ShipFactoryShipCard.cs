/*
 * A selectable tile for one ship class. Setting shipClass loads its icon and name. Each frame once
 * game state exists, Update tints the border by toggle state and shows a status strip when the
 * player owns the class. An owned class shows the current-ship or already-owned message and color;
 * an unowned one hides the strip and tints its background as available.
 */
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;
using UnityEngine;
using TheInfiniteBlack.Unity;

[RequireComponent(typeof(UIToggle))]
public class ShipFactoryShipCard : MonoBehaviour {
    public UIToggle toggle;
    public UILabel title;
    public UILabel statusMessage;
    public UISprite shipIcon;
    public UISprite statusBackground;
    public UISprite borderSprite;
    public Color borderNormal;
    public Color borderSelected;
    public Color currentShip;
    public Color alreadyOwned;
    public Color avaliableForPurchase;
    public Color notAvaliable;
    public string shipSpritePrefix = "entity_ship_";
    public string notUnlockedMessage;
    public string notAvaliableMessage;
    public string alreadyOwnedMessage;
    public string currentShipMessage;

    private ShipClass _shipClass;
    private bool _canBuyWithCredits = false;
    private bool _canBuyWithBlackDollars = false;
    private bool _canBuyWithRewardPoints = false;
    private bool _canBuyWithCombatPoints = false;

	public ShipClass shipClass {
		get {
            return _shipClass;
		}
		set {
            _shipClass = value;
			// The sprite name is the prefix plus the class number; for example, "entity_ship_" and
			// class 3 give "entity_ship_3".
			shipIcon.spriteName = string.Format("{0}{1}", shipSpritePrefix, (int)_shipClass);
            title.text = _shipClass.Name();
		}
	}

	void Awake () {
        statusMessage.text = string.Empty;
	}

    /// <summary>
    /// The status strip is the label's parent; it starts hidden, and Update decides each frame
    /// whether to show it.
    /// </summary>
    void Start() {
        NGUITools.SetActiveSelf(statusMessage.cachedTransform.parent.gameObject, false);
    }

    void Update () {
        var gameState = TibProxy.gameState;
        if (gameState == null)
        {
            return;
        }

        borderSprite.color = toggle.value ? borderSelected : borderNormal;

        // Ships is indexed by class and yields whether the player owns it.
        if (gameState.Ships[shipClass])
        {
            _canBuyWithCredits = false;
            _canBuyWithBlackDollars = false;
            _canBuyWithRewardPoints = false;
            _canBuyWithCombatPoints = false;
            NGUITools.SetActiveSelf(statusMessage.cachedTransform.parent.gameObject, true);
            if (TibProxy.gameState.MyShip.Class == shipClass)
            {
                statusMessage.text = currentShipMessage;
                statusBackground.color = currentShip;
            }
            else
            {
                statusMessage.text = alreadyOwnedMessage;
                statusBackground.color = alreadyOwned;
            }
        }
        else
        {
            NGUITools.SetActiveSelf(statusMessage.cachedTransform.parent.gameObject, false);
            statusBackground.color = avaliableForPurchase;
        }
    }
}
