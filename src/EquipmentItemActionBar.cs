/*
 * Shows and hides a sliding bar of item action buttons, and decides which buttons are visible from
 * the item and the context it is shown in. ShowActionBar stores the item and context, reactivates
 * the tween's object, sets button visibility through UpdateActionButtons and plays the tween
 * forward. HideActionBar plays the tween in reverse, and OnActionBarTweenFinished deactivates the
 * object once a reverse run ends. _item and _actionContext are the state that UpdateActionButtons
 * reads, so ShowActionBar assigns them before calling it.
 */
using System;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class EquipmentItemActionBar : MonoBehaviour {
    /// <summary>
    /// Parent grid of the action buttons; it is laid out again after their visibility changes.
    /// </summary>
    public UIGrid buttonGrid;

    /// <summary>
    /// Each button's GameObject is switched on or off by UpdateActionButtons according to the
    /// action context.
    /// </summary>
    public SBUIButton equip;
    public SBUIButton unequip;
    public SBUIButton toBank;
    public SBUIButton toInventory;
    public SBUIButton toAuction;
    public SBUIButton scrap;
    public SBUIButton jettison;
    public SBUIButton upgrade;

    /// <summary>
    /// Slides the bar in and out; when it is left unassigned, Start takes the TweenPosition on this
    /// GameObject.
    /// </summary>
    public TweenPosition tweener;

    private bool _itemIsEquipped = false;

    /// <summary>
    /// Set by ShowActionBar and read by UpdateActionButtons to choose which buttons are shown.
    /// </summary>
    private EquipmentItemActionContext _actionContext;
    private EquipmentItem _item;

	#region Public Methods
    /// <summary>
    /// Setups the buttons for actions on the item
    /// </summary>
    /// <param name="item">Item.</param>
    public void ShowActionBar(EquipmentItem item, EquipmentItemActionContext actionContext) {
        _item = item;
        _actionContext = actionContext;
        // An earlier hide deactivated the bar's object; it must be active for the tween to run.
        NGUITools.SetActiveSelf(tweener.gameObject, true);
        UpdateActionButtons();
        
        // The bar is shown by playing the tween forward; if a tween is already running backwards
        // it is turned around, and if it is already running forward it keeps going.
        tweener.PlayForward();
    }
    
    public void HideActionBar() {
        // This mirrors ShowActionBar: a tween running forward is turned around, one running in
        // reverse keeps going, and an idle one plays in reverse, which OnActionBarTweenFinished
        // then turns into deactivation.
        tweener.PlayReverse();
    }
    
    #endregion

    #region Private Methods

    /// <summary>
    /// Picks the visible buttons from _actionContext. InventorySelf and Bank read _item's NoDrop,
    /// CanAuction and Rarity, so _item must be non-null for them; EquippedSelf shows only unequip,
    /// and any other context goes to ResetActionButtons.
    /// </summary>
    private void UpdateActionButtons() {
        bool isEquipped = TibProxy.gameState != null &&
                          TibProxy.gameState.MyShip != null &&
                          _item != null &&
                          TibProxy.gameState.MyShip.GetEquippedItem(_item.Type) == _item;
        
        switch (_actionContext) {
        case EquipmentItemActionContext.InventorySelf:
            NGUITools.SetActiveSelf(unequip.gameObject, false);
            NGUITools.SetActiveSelf(equip.gameObject, true);
            NGUITools.SetActiveSelf(toBank.gameObject, true);
            NGUITools.SetActiveSelf(toInventory.gameObject, false);
            // The auction button needs both conditions: an item with NoDrop set stays hidden here
            // even when CanAuction is true.
            NGUITools.SetActiveSelf(toAuction.gameObject, !_item.NoDrop && _item.CanAuction);
            NGUITools.SetActiveSelf(scrap.gameObject, true);
            NGUITools.SetActiveSelf(jettison.gameObject, true);
            // Upgrade appears only above Junk in enum order, so a Junk item gets no upgrade
            // button.
            NGUITools.SetActiveSelf(upgrade.gameObject, _item.Rarity > ItemRarity.Junk);
            break;

        case EquipmentItemActionContext.EquippedSelf:
            NGUITools.SetActiveSelf(unequip.gameObject, true);
            NGUITools.SetActiveSelf(equip.gameObject, false);
            NGUITools.SetActiveSelf(toBank.gameObject, false);
            NGUITools.SetActiveSelf(toInventory.gameObject, false);
            NGUITools.SetActiveSelf(toAuction.gameObject, false);
            NGUITools.SetActiveSelf(scrap.gameObject, false);
            NGUITools.SetActiveSelf(jettison.gameObject, false);
            NGUITools.SetActiveSelf(upgrade.gameObject, false);
            break;

        case EquipmentItemActionContext.Bank:
            NGUITools.SetActiveSelf(unequip.gameObject, false);
            NGUITools.SetActiveSelf(equip.gameObject, false);
            NGUITools.SetActiveSelf(toBank.gameObject, false);
            NGUITools.SetActiveSelf(toInventory.gameObject, true);
            NGUITools.SetActiveSelf(toAuction.gameObject, !_item.NoDrop && _item.CanAuction);
            NGUITools.SetActiveSelf(scrap.gameObject, true);
            NGUITools.SetActiveSelf(jettison.gameObject, false);
            NGUITools.SetActiveSelf(upgrade.gameObject, _item.Rarity > ItemRarity.Junk);
            break;

        default:
            ResetActionButtons();
            break;
        }

        // Laid out again after the active set changes, since each context shows a different number
        // of buttons.
        buttonGrid.Reposition();
    }

    /// <summary>
    /// Returns every button to its Normal state and then hides all eight, leaving an empty bar.
    /// </summary>
    private void ResetActionButtons() {
        equip.SetState(SBUIButtonComponent.State.Normal);
        unequip.SetState(SBUIButtonComponent.State.Normal);
        toBank.SetState(SBUIButtonComponent.State.Normal);
        toInventory.SetState(SBUIButtonComponent.State.Normal);
        toAuction.SetState(SBUIButtonComponent.State.Normal);
        scrap.SetState(SBUIButtonComponent.State.Normal);
        jettison.SetState(SBUIButtonComponent.State.Normal);
        upgrade.SetState(SBUIButtonComponent.State.Normal);

        NGUITools.SetActiveSelf(unequip.gameObject, false);
        NGUITools.SetActiveSelf(equip.gameObject, false);
        NGUITools.SetActiveSelf(toBank.gameObject, false);
        NGUITools.SetActiveSelf(toInventory.gameObject, false);
        NGUITools.SetActiveSelf(toAuction.gameObject, false);
        NGUITools.SetActiveSelf(scrap.gameObject, false);
        NGUITools.SetActiveSelf(jettison.gameObject, false);
        NGUITools.SetActiveSelf(upgrade.gameObject, false);
    }

    private void ResetTweener() {
        tweener.PlayForward();
        tweener.ResetToBeginning();
    }

    /// <summary>
    /// Only a finished reverse run deactivates the bar's object; a finished forward run leaves it
    /// shown.
    /// </summary>
    private void OnActionBarTweenFinished() {
        if (tweener.direction == AnimationOrTween.Direction.Reverse) {
            NGUITools.SetActiveSelf(tweener.gameObject, false);
            return;
        }
    }
    #endregion

    void Start() {
        if (tweener == null) {
            tweener = GetComponent<TweenPosition>();
        }
    }
}
