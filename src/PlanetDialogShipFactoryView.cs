/*
 * Drives the buy and swap buttons of a ship factory panel from the ship class held in a shared
 * PlanetDialogContext. Once game state exists, Update runs UpdateVisuals every frame. It fills the
 * four cost labels from the context's preformatted strings, or "N/A" where the class is not sold
 * for that currency, refreshes the stats card, and then lets UpdateButtonVisibility choose which
 * buttons show and how their borders are tinted. Awake caches the button objects and "Border"
 * components this relies on and calls ResetVisuals, which writes to dialogContext, so the context
 * must be assigned before the component first wakes.
 */
using Newtonsoft.Json;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Client;

public class PlanetDialogShipFactoryView : MonoBehaviour {
    public UIGrid buttonGrid;
    public SBUIButton buyWithCredits;
    public SBUIButton buyWithBlackDollars;
    public SBUIButton buyWithRewardPoints;
    public SBUIButton buyWithCombatPoints;
	public SBUIButton useShip;
	public SBUIButton showTerraformingView;

	public UILabel creditValueLabel;
    public UILabel blackDollarValueLabel;
    public UILabel rewardPointValueLabel;
    public UILabel combatPointValueLabel;
    /// <summary>
    /// Border tints chosen by SetCurrencyButtonState: the first when the class is sold for a
    /// currency and game state says the player can buy it, the second when it is sold but
    /// CanBuyShip says no, the third when it is not sold for that currency.
    /// </summary>
    public Color canPurchaseWithCurrencyColor;
    public Color canNotAffordColor;
    public Color notPurchasableWithCurrencyColor;
    public ShipFactoryShipStatsCard shipStats;
    /// <summary>
    /// Shared with the other planet views that write selectedShipClass and the subtitle; every
    /// handler and refresh here reads the selected class from it.
    /// </summary>
    public PlanetDialogContext dialogContext { get; set; }

    /// <summary>
    /// Button GameObjects cached in Awake for the NGUITools.SetActiveSelf calls in
    /// UpdateButtonVisibility.
    /// </summary>
    private GameObject _btnUseShipGo;
    private GameObject _btnBuyWithCreditsGo;
    private GameObject _btnBuyWithBlackDollarsGo;
    private GameObject _btnBuyWithCombatPointsGo;
    private GameObject _btnBuyWithRewardPointsGo;
    /// <summary>
    /// Each button's "Border" component, looked up once in Awake; SetCurrencyButtonState rewrites
    /// its normal, hover and pressed colors.
    /// </summary>
    private SBUIButtonComponent _btnBuyWithCreditsBorder;
    private SBUIButtonComponent _btnBuyWithBlackDollarsBorder;
    private SBUIButtonComponent _btnBuyWithCombatPointsBorder;
    private SBUIButtonComponent _btnBuyWithRewardPointsBorder;

    /// <summary>
    /// Sends the request straight to game state; no balance check happens here, unlike
    /// BuyWithBlackDollars.
    /// </summary>
    public void BuyWithCredits() {
        TibProxy.gameState.DoBuyShip(dialogContext.selectedShipClass, CurrencyType.Credit);
    }

    /// <summary>
    /// Only the BlackDollar path checks the balance first: if the class is sold for BlackDollars
    /// and the bank holds less than its cost, a popup states the cost instead of buying. With a
    /// cost of 5000 and a balance of 1200 the popup reads "That requires 5,000 BlackDollars!". In
    /// every other case, including a class not sold for BlackDollars, the purchase is sent to game
    /// state.
    /// </summary>
    public void BuyWithBlackDollars() {
        if (TibProxy.gameState.Bank.BlackDollars < dialogContext.selectedShipClass.BlackDollarCost() &&
            dialogContext.selectedShipClass.CanBuy(CurrencyType.BlackDollar)) {
            var popupDialog = DialogManager.ShowDialogAsPopup<BlackDollarPopupDialog>();
            popupDialog.messageText.text = string.Format("That requires {0:##,###} BlackDollars!", dialogContext.selectedShipClass.BlackDollarCost());
        }
        else {
            TibProxy.gameState.DoBuyShip(dialogContext.selectedShipClass, CurrencyType.BlackDollar);
        }
    }

    public void BuyWithRewardPoints() {
        TibProxy.gameState.DoBuyShip(dialogContext.selectedShipClass, CurrencyType.RewardPoint);
    }

    public void BuyWithCombatPoints() {
        TibProxy.gameState.DoBuyShip(dialogContext.selectedShipClass, CurrencyType.CombatPoint);
    }

    /// <summary>
    /// Switches to an already owned class; UpdateButtonVisibility shows this button only for an
    /// owned class other than the current ship.
    /// </summary>
    public void UseShip() {
        TibProxy.gameState.DoSwapShips(dialogContext.selectedShipClass);
    }

    /// <summary>
    /// NONE, BASE_STATION and Debris count as no selection, so labels are cleared and all buy and
    /// use buttons are hidden. Any other class gets its cost labels and stats. Both branches finish
    /// with UpdateButtonVisibility.
    /// </summary>
    public void UpdateVisuals() {
        if (dialogContext.selectedShipClass == ShipClass.NONE ||
            dialogContext.selectedShipClass == ShipClass.BASE_STATION ||
            dialogContext.selectedShipClass == ShipClass.Debris) {
            ResetVisuals();
            UpdateButtonVisibility();
        }
        else {
            // The cost text comes preformatted from the context; CanBuy only decides whether it or
            // "N/A" is shown.
            creditValueLabel.text = dialogContext.selectedShipClass.CanBuy(CurrencyType.Credit) ? dialogContext.selectedShipClassCreditCostText : "N/A";
            blackDollarValueLabel.text = dialogContext.selectedShipClass.CanBuy(CurrencyType.BlackDollar) ? dialogContext.selectedShipClassBlackDollarCost : "N/A";
            rewardPointValueLabel.text = dialogContext.selectedShipClass.CanBuy(CurrencyType.RewardPoint) ? dialogContext.selectedShipClassRewardPointCost : "N/A";
            combatPointValueLabel.text = dialogContext.selectedShipClass.CanBuy(CurrencyType.CombatPoint) ? dialogContext.selectedShipClassCombatPointCost : "N/A";
            shipStats.UpdateVisuals(dialogContext.selectedShipClass);
            UpdateButtonVisibility();
        }
    }

    /// <summary>
    /// Also blanks the dialog subtitle in the shared context, which the other planet views set.
    /// </summary>
    public void ResetVisuals() {
        dialogContext.dialogSubtitleText = string.Empty;
        creditValueLabel.text = string.Empty;
        blackDollarValueLabel.text = string.Empty;
        combatPointValueLabel.text = string.Empty;
        rewardPointValueLabel.text = string.Empty;
        shipStats.ResetVisuals();
    }

    /// <summary>
    /// Looks up the button objects and border components once, so the per-frame code reuses them
    /// instead of searching again.
    /// </summary>
    void Awake() {
        _btnUseShipGo = useShip.gameObject;
        _btnBuyWithCreditsGo = buyWithCredits.gameObject;
        _btnBuyWithBlackDollarsGo = buyWithBlackDollars.gameObject;
        _btnBuyWithCombatPointsGo = buyWithCombatPoints.gameObject;
        _btnBuyWithRewardPointsGo = buyWithRewardPoints.gameObject;
        _btnBuyWithCreditsBorder = buyWithCredits.GetButtonComponentForObject("Border");
        _btnBuyWithBlackDollarsBorder = buyWithBlackDollars.GetButtonComponentForObject("Border");
        _btnBuyWithCombatPointsBorder = buyWithCombatPoints.GetButtonComponentForObject("Border");
        _btnBuyWithRewardPointsBorder = buyWithRewardPoints.GetButtonComponentForObject("Border");
        ResetVisuals();
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        // Labels are cleared before deactivating, so the next Show starts blank until Update
        // refills them.
        ResetVisuals();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// There are three outcomes. No selection hides every buy and use button. An owned class hides
    /// buying and offers Use Ship unless it is the current ship. An unowned class shows all four
    /// buy buttons and tints each border. Without game state it returns before the terraforming
    /// button and grid are touched.
    /// </summary>
    private void UpdateButtonVisibility() {
        var gameState = TibProxy.gameState;
        if (gameState == null) {
            return;
        }

        if (dialogContext.selectedShipClass == ShipClass.NONE ||
            dialogContext.selectedShipClass == ShipClass.BASE_STATION ||
            dialogContext.selectedShipClass == ShipClass.Debris) {
            NGUITools.SetActiveSelf(_btnUseShipGo, false);
            NGUITools.SetActiveSelf(_btnBuyWithCreditsGo, false);
            NGUITools.SetActiveSelf(_btnBuyWithBlackDollarsGo, false);
            NGUITools.SetActiveSelf(_btnBuyWithCombatPointsGo.gameObject, false);
            NGUITools.SetActiveSelf(_btnBuyWithRewardPointsGo.gameObject, false);
        }
        else {
            // Ships is indexed by class and yields whether the player owns it.
            if (gameState.Ships[dialogContext.selectedShipClass]) {
                NGUITools.SetActiveSelf(_btnUseShipGo, dialogContext.selectedShipClass != TibProxy.gameState.MyShip.Class);
                NGUITools.SetActiveSelf(_btnBuyWithCreditsGo, false);
                NGUITools.SetActiveSelf(_btnBuyWithBlackDollarsGo, false);
                NGUITools.SetActiveSelf(_btnBuyWithCombatPointsGo.gameObject, false);
                NGUITools.SetActiveSelf(_btnBuyWithRewardPointsGo.gameObject, false);
            }
            else {
                // The is* flags say whether the class is sold for a currency at all; the canBuy*
                // flags are game state's verdict on buying it now.
                bool isCreditBuyable = dialogContext.selectedShipClass.CanBuy(CurrencyType.Credit);
                bool isBlackDollarBuyable = dialogContext.selectedShipClass.CanBuy(CurrencyType.BlackDollar);
                bool isRewardPointProgress = dialogContext.selectedShipClass.CanBuy(CurrencyType.RewardPoint);
                bool isCombatPointProgress = dialogContext.selectedShipClass.CanBuy(CurrencyType.CombatPoint);

                bool canBuyCredit = TibProxy.gameState.CanBuyShip(dialogContext.selectedShipClass, CurrencyType.Credit);
                bool canBuyBlackDollar = TibProxy.gameState.CanBuyShip(dialogContext.selectedShipClass, CurrencyType.BlackDollar);
                bool canBuyCombatPoint = TibProxy.gameState.CanBuyShip(dialogContext.selectedShipClass, CurrencyType.CombatPoint);
                bool canBuyRewardPoint = TibProxy.gameState.CanBuyShip(dialogContext.selectedShipClass, CurrencyType.RewardPoint);

                SetCurrencyButtonState(isCreditBuyable, canBuyCredit, buyWithCredits, _btnBuyWithCreditsBorder);
                // BlackDollars always passes true for canPurchase, so that border never shows
                // canNotAffordColor; a shortfall is handled by the popup in BuyWithBlackDollars
                // instead.
                SetCurrencyButtonState(isBlackDollarBuyable, true, buyWithBlackDollars, _btnBuyWithBlackDollarsBorder);
                SetCurrencyButtonState(isCombatPointProgress, canBuyCombatPoint, buyWithCombatPoints, _btnBuyWithCombatPointsBorder);
                SetCurrencyButtonState(isRewardPointProgress, canBuyRewardPoint, buyWithRewardPoints, _btnBuyWithRewardPointsBorder);

                NGUITools.SetActiveSelf(_btnUseShipGo, false);
                // All four buy buttons stay visible even when a currency is not accepted; the
                // border tint alone marks that case.
                NGUITools.SetActiveSelf(_btnBuyWithCreditsGo, true);
                NGUITools.SetActiveSelf(_btnBuyWithBlackDollarsGo, true);
                NGUITools.SetActiveSelf(_btnBuyWithCombatPointsGo.gameObject, true);
                NGUITools.SetActiveSelf(_btnBuyWithRewardPointsGo.gameObject, true);
            }
        }
        // Runs after every branch: the terraforming button is hidden on Earth and shown on any
        // other planet.
        NGUITools.SetActiveSelf(showTerraformingView.gameObject, !dialogContext.planet.IsEarth);
        // Reposition lays out the grid again after buttons were turned on or off.
        buttonGrid.Reposition();
    }

    /// <summary>
    /// Picks one of three tints: not sold gives notPurchasableWithCurrencyColor, sold and buyable
    /// gives canPurchaseWithCurrencyColor, and sold but not buyable gives canNotAffordColor.
    /// Because this runs every frame, each branch returns early when normal, hover and pressed
    /// already hold the target color, so SetState is only called after a real change.
    /// </summary>
    private void SetCurrencyButtonState(bool isBuyable, bool canPurchase, SBUIButton button, SBUIButtonComponent btnBorderComponent) {
        if (isBuyable) {
            if (canPurchase) {
                if (btnBorderComponent.normal.color == canPurchaseWithCurrencyColor &&
                    btnBorderComponent.hover.color == canPurchaseWithCurrencyColor &&
                    btnBorderComponent.pressed.color == canPurchaseWithCurrencyColor) {
                        return;
                }
                btnBorderComponent.normal.color = canPurchaseWithCurrencyColor;
                btnBorderComponent.hover.color = canPurchaseWithCurrencyColor;
                btnBorderComponent.pressed.color = canPurchaseWithCurrencyColor;
                button.SetState(SBUIButtonComponent.State.Normal);
            }
            else {
                if (btnBorderComponent.normal.color == canNotAffordColor &&
                    btnBorderComponent.hover.color == canNotAffordColor &&
                    btnBorderComponent.pressed.color == canNotAffordColor) {
                        return;
                }
                btnBorderComponent.normal.color = canNotAffordColor;
                btnBorderComponent.hover.color = canNotAffordColor;
                btnBorderComponent.pressed.color = canNotAffordColor;
                button.SetState(SBUIButtonComponent.State.Normal);
            }

        }
        else {
            if (btnBorderComponent.normal.color == notPurchasableWithCurrencyColor &&
                btnBorderComponent.hover.color == notPurchasableWithCurrencyColor &&
                btnBorderComponent.pressed.color == notPurchasableWithCurrencyColor) {
                    return;
            }
            btnBorderComponent.normal.color = notPurchasableWithCurrencyColor;
            btnBorderComponent.hover.color = notPurchasableWithCurrencyColor;
            btnBorderComponent.pressed.color = notPurchasableWithCurrencyColor;
            button.SetState(SBUIButtonComponent.State.Normal);
        }
    }

    /// <summary>
    /// Polling each frame keeps costs, ownership and tints current without events; nothing runs
    /// until TibProxy.gameState exists.
    /// </summary>
    void Update() {
        if (TibProxy.gameState == null) {
            return;
        }

        UpdateVisuals();
    }
}
