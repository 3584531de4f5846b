/*
 * Displays one equipment item as a pooled card. It builds colored NGUI text for the name,
 * subtitle, description and the pros and cons columns. It then grows the card to fit the taller
 * column and places the value row, special note and action bar against the new bottom edge, before
 * showing the action buttons that fit the view context. InitializeCard resets the card before
 * deciding whether the item is equipped, and OnDespawned resets it again so a reused card starts
 * blank. Changing the card's toggle slides the action bar open or shut through a height tween;
 * when the tween ends, the bar is either hidden or the enclosing scroll view springs so the opened
 * card is in view.
 */
using System;
using System.Linq;
using System.Text;
using PathologicalGames;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

/// <summary>
/// Item card whose item, toggle, widget, view context and equipped flag are inherited from
/// EquipmentItemCardBase.
/// </summary>
public class GeneralItemCard : EquipmentItemCardBase {
 public UILabel title;
 public UILabel subTitle;
 public UILabel description;
 public UILabel itemPros;
 public UILabel itemCons;
 public UILabel equipPoints;
 public UILabel durability;
 public UILabel creditValue;
 public UILabel specialNote;

 public SBUIButton equip;
 public SBUIButton unequip;
 public SBUIButton toBank;
 public SBUIButton toInventory;
 public SBUIButton toAuction;
 public SBUIButton scrap;
 public SBUIButton jettison;
 public SBUIButton upgrade;
 public TweenHeight actionBarTween;
 public UIGrid actionBarGrid;

 public GameObject equippedIndicator;
 public GameObject highlightRoot;
 /// <summary>
 /// Lower bound for the card's height: ResetVisualState sets the height to it, and UpdateVisuals
 /// never sizes the card below it (plus 12).
 /// </summary>
 public int minHeight;

 /// <summary>
 /// Set true by UpdateActionBar for InventorySelf and Bank, false for InventoryOther and by
 /// ResetActionBarState; the toggle and tween handlers ignore their events while it is false.
 /// </summary>
 private bool _actionBarEnabled;

 /// <summary>
 /// Besides storing the flag, the setter renames the card object (prefixing the item's long name
 /// with an underscore when equipped) and shows or hides the indicator; it reads item, so the item
 /// must already be set.
 /// </summary>
 public override bool isEquipped {
  get {
   return mIsEquipped;
  }
  set {
   if (value) {
    gameObject.name = "_" + item.LongName;
    NGUITools.SetActiveSelf(equippedIndicator, true);
   } else {
    gameObject.name = item.LongName;
    NGUITools.SetActiveSelf(equippedIndicator, false);
   }
   mIsEquipped = value;
  }
 }

 public override void EquipItem() {
  TibProxy.gameState.DoItemEquip(item);
 }

 public override void UnEquipItem() {
  TibProxy.gameState.DoItemUnequip(item);
 }

 public override void ItemToBank() {
  TibProxy.gameState.DoItemToBank(item);
 }

 public override void ItemToInventory() {
  TibProxy.gameState.DoItemFromBank(item);
 }

 public override void JettisonItem() {
  TibProxy.gameState.DoItemJettison(item);
 }

 public override void UpgradeItem() {
  DialogManager.ShowDialog<ItemEngineeringDialog>(item);
 }

 public override void BuyItem() {
 }

 public override void SellItem() {
  // Sells at the star port the local player is at, as given by the game state.
  TibProxy.gameState.DoItemSell(TibProxy.gameState.Local.StarPort, item);
 }

 public override void InitializeCard(EquipmentItem itm) {
  base.InitializeCard(itm);
  // Reset first: it clears mIsEquipped and hides the indicator, so running it after the assignment
  // below would undo the equipped state.
  ResetVisualState();
  // An item in one of the own ship's slots is equipped, which shows unequip instead of equip.
  isEquipped = viewContext == ItemViewContext.InventorySelf && TibProxy.gameState.MyShip.GetEquippedItem(itm.Type) == itm;
 }

 protected override void UpdateVisuals() {
  base.UpdateVisuals();

  var titleSb = new StringBuilder(500);
  var subTitleSb = new StringBuilder(500);
  var descriptionSb = new StringBuilder(500);
  var prosSb = new StringBuilder(500);
  var consSb = new StringBuilder(500);

  item.AppendName(titleSb);
  titleSb.GetNGUI();
  title.text = titleSb.ToString();

  subTitleSb.Append(item.Rarity.GetMarkup());
  item.AppendSubTitle(subTitleSb);
  subTitleSb.Append("[-] ");
  subTitleSb.GetNGUI();
  subTitle.text = subTitleSb.ToString();

  // The description is wrapped in a fixed light blue NGUI color, closed by [-].
  descriptionSb.Append("[d1f1ff]");
  item.AppendDescription(descriptionSb);
  descriptionSb.Append("[-]");
  description.text = descriptionSb.ToString();

  // One call fills both builders; each is then wrapped in its own color, green for pros and
  // orange-red for cons, by inserting the opening tag at index 0 and appending the closing one.
  item.AppendProsAndCons(prosSb, consSb);
  prosSb.Insert(0, "[00ff00]");
  consSb.Insert(0, "[ff4400]");
  prosSb.Append("[-]");
  consSb.Append("[-]");

  itemPros.text = prosSb.ToString();
  itemCons.text = consSb.ToString();

  // Anchors are refreshed so the labels' heights and positions reflect the new text before they
  // are measured below.
  itemPros.UpdateAnchors();
  itemCons.UpdateAnchors();

  // Space the credit value row needs: its height plus its top and bottom anchor margins; with
  // height 20, top absolute -4 and bottom absolute 2 this is 20 + 4 + 2 = 26.
  var valueHeight = creditValue.height - creditValue.topAnchor.absolute + creditValue.bottomAnchor.absolute;
  // A column needs its label's depth below the card origin plus its own height, the value row and
  // 4 of padding; a label at y -60 with height 80 and valueHeight 26 needs 60 + 80 + 26 + 4 = 170.
  var consHeight = Mathf.RoundToInt(-itemCons.transform.localPosition.y + itemCons.height + valueHeight + 4);
  var prosHeight = Mathf.RoundToInt(-itemPros.transform.localPosition.y + itemPros.height + valueHeight + 4);
  var maxProsConsHeight = Math.Max(prosHeight, consHeight);

  // With minHeight 150 and columns needing 170 and 140, the card becomes 170 + 12 = 182. Anchors
  // are updated so the corners read next match the new height.
  mWidget.height = Math.Max(minHeight, maxProsConsHeight) + 12;
  mWidget.UpdateAnchors();

  // localCorners[3] is the bottom-right corner in NGUI's order, so the value row sits valueHeight
  // plus 12 above the card's new bottom edge and keeps its x.
  creditValue.parent.transform.localPosition = new Vector3(creditValue.parent.transform.localPosition.x,
                                                           mWidget.localCorners[3].y + valueHeight + 12);
  // The special note goes at the same height but at x 0.
  specialNote.parent.transform.localPosition = new Vector3(0, mWidget.localCorners[3].y + valueHeight + 12);
  // The action bar is placed from the bottom-left corner, offset by the tween's full height range
  // (to minus from).
  actionBarTween.transform.localPosition = new Vector3(actionBarTween.transform.localPosition.x,
                                                       mWidget.localCorners[0].y + actionBarTween.to -
                                                       actionBarTween.from);

  equipPoints.text = string.Format("{0}", item.EPCost);
  durability.text = string.Format("{0}%", item.Durability);
  creditValue.text = string.Format("${0}", item.StarPortSellValue);

  // Buttons are chosen after layout; in the Bank context this also sets the special note's text
  // and visibility.
  UpdateActionBar();

  // Direct children are re-anchored so widgets anchored to the card follow its new size; destroyed
  // children and children without a widget are skipped.
  foreach (Transform child in transform) {
   if (!child) continue;
   var widget = child.GetComponent<UIWidget>();
   if (!widget) continue;

   widget.UpdateAnchors();
  }
 }

 /// <summary>
 /// Shows the buttons that fit the view context and decides whether the toggle may open the action
 /// bar; the Starport context changes nothing, so the card keeps whatever button state it already
 /// had.
 /// </summary>
 protected void UpdateActionBar() {
  switch (viewContext) {
   case ItemViewContext.InventorySelf:
    _actionBarEnabled = true;
    NGUITools.SetActiveSelf(equippedIndicator.gameObject, isEquipped);
    NGUITools.SetActiveSelf(unequip.gameObject, isEquipped);
    NGUITools.SetActiveSelf(equip.gameObject, !isEquipped);
    NGUITools.SetActiveSelf(toBank.gameObject, !isEquipped);
    NGUITools.SetActiveSelf(toInventory.gameObject, false);
    // Auction is offered only for an unequipped item that allows it.
    NGUITools.SetActiveSelf(toAuction.gameObject, !isEquipped && item.CanAuction);
    NGUITools.SetActiveSelf(scrap.gameObject, !isEquipped);
    NGUITools.SetActiveSelf(jettison.gameObject, !isEquipped);
   // Upgrade, which opens the engineering dialog, is offered only for unequipped items above
   // Common rarity.
   NGUITools.SetActiveSelf(upgrade.gameObject, !isEquipped && item.Rarity > ItemRarity.Common);

    break;
   case ItemViewContext.InventoryOther:
    // Another player's inventory is view only: every action is hidden and the toggle won't open
    // the bar.
    _actionBarEnabled = false;
    NGUITools.SetActiveSelf(equippedIndicator.gameObject, isEquipped);
    NGUITools.SetActiveSelf(unequip.gameObject, false);
    NGUITools.SetActiveSelf(equip.gameObject, false);
    NGUITools.SetActiveSelf(toBank.gameObject, false);
    NGUITools.SetActiveSelf(toInventory.gameObject, false);
    NGUITools.SetActiveSelf(toAuction.gameObject, false);
    NGUITools.SetActiveSelf(scrap.gameObject, false);
    NGUITools.SetActiveSelf(jettison.gameObject, false);
   NGUITools.SetActiveSelf(upgrade.gameObject, false);

    break;
   case ItemViewContext.Bank:
    // In the bank the item can be moved back to inventory or scrapped; equip, unequip, bank and
    // jettison are hidden.
    _actionBarEnabled = true;
    NGUITools.SetActiveSelf(equippedIndicator.gameObject, false);
    NGUITools.SetActiveSelf(unequip.gameObject, false);
    NGUITools.SetActiveSelf(equip.gameObject, false);
    NGUITools.SetActiveSelf(toBank.gameObject, false);
    NGUITools.SetActiveSelf(toInventory.gameObject, true);
    NGUITools.SetActiveSelf(scrap.gameObject, true);
    NGUITools.SetActiveSelf(jettison.gameObject, false);
    NGUITools.SetActiveSelf(upgrade.gameObject, !isEquipped && item.Rarity > ItemRarity.Common);
    // Common, no-drop and non-auctionable items lose the auction button and show a note in its
    // place; any other item gets the button and an empty note.
    if (item.Rarity == ItemRarity.Common || item.NoDrop || !item.CanAuction) {
     NGUITools.SetActiveSelf(toAuction.gameObject, false);

     this.LogD(string.Format("{0} - setting specialNoteText", name));
     specialNote.text = "ITEM CANNOT BE AUCTIONED";
    } else {
     NGUITools.SetActiveSelf(toAuction.gameObject, true);
     specialNote.text = string.Empty;
    }

    // The note's panel is shown only while its text is non-empty.
    NGUITools.SetActiveSelf(specialNote.parent.gameObject, !string.IsNullOrEmpty(specialNote.text));

    break;
   case ItemViewContext.Starport:
    break;
  }
 }

 /// <summary>
 /// Resetting on despawn returns a pooled card blank, with its bar closed and hidden.
 /// </summary>
 protected override void OnDespawned() {
  base.OnDespawned();
  ResetVisualState();
 }

 /// <summary>
 /// Opens or closes the action bar when the card's toggle changes; Start registers it on the
 /// toggle's onChange.
 /// </summary>
 private void OnToggleChanged() {
  // Ignore this event if we are disabled or not ready to open the actionBar
  if (!enabled || !_actionBarEnabled) {
   return;
  }

  // Somehow, even with LTW logic, when enabling/disabling the component via this method, the
  // current static var will be set to this toggle even when it is not.
  if (UIToggle.current != null && UIToggle.current.value) {
   // The bar is activated and its grid repositioned before it plays forward, so only the buttons
   // active for this context are laid out.
   NGUITools.SetActiveSelf(actionBarTween.gameObject, true);
   actionBarGrid.Reposition();
   actionBarTween.PlayForward();
  } else if (UIToggle.current == null || !UIToggle.current.value) {
   // Playing in reverse closes the bar; OnActionBarTweenFinished deactivates it once the tween
   // ends.
   actionBarTween.PlayReverse();
  }
 }

 /// <summary>
 /// Returns the card to its blank state: text cleared, buttons back to Normal and hidden, height at
 /// minHeight, bar closed. mIsEquipped is cleared directly, so the object's name is left as it was.
 /// </summary>
 private void ResetVisualState() {
  title.text = string.Empty;
  subTitle.text = string.Empty;
  description.text = string.Empty;
  itemPros.text = string.Empty;
  itemCons.text = string.Empty;
  equipPoints.text = string.Empty;
  durability.text = string.Empty;
  creditValue.text = string.Empty;
  specialNote.text = string.Empty;

  equip.SetState(SBUIButtonComponent.State.Normal);
  unequip.SetState(SBUIButtonComponent.State.Normal);
  toBank.SetState(SBUIButtonComponent.State.Normal);
  toInventory.SetState(SBUIButtonComponent.State.Normal);
  toAuction.SetState(SBUIButtonComponent.State.Normal);
  scrap.SetState(SBUIButtonComponent.State.Normal);
  jettison.SetState(SBUIButtonComponent.State.Normal);
  upgrade.SetState(SBUIButtonComponent.State.Normal);

  mWidget.height = minHeight;

  mIsEquipped = false;

  ResetActionBarState();

  NGUITools.SetActiveSelf(highlightRoot.gameObject, false);
  NGUITools.SetActiveSelf(equippedIndicator.gameObject, false);
  NGUITools.SetActiveSelf(unequip.gameObject, false);
  NGUITools.SetActiveSelf(equip.gameObject, false);
  NGUITools.SetActiveSelf(toBank.gameObject, false);
  NGUITools.SetActiveSelf(toInventory.gameObject, false);
  NGUITools.SetActiveSelf(toAuction.gameObject, false);
  NGUITools.SetActiveSelf(scrap.gameObject, false);
  NGUITools.SetActiveSelf(jettison.gameObject, false);
  NGUITools.SetActiveSelf(upgrade.gameObject, false);
  NGUITools.SetActiveSelf(specialNote.parent.gameObject, false);
 }

 /// <summary>
 /// _actionBarEnabled is cleared first so the handlers ignore the toggle change and tween finish
 /// caused here. PlayForward followed by ResetToBeginning leaves the tween at its start before the
 /// bar is hidden.
 /// </summary>
 private void ResetActionBarState() {
  _actionBarEnabled = false;
  toggle.value = false;
  actionBarTween.PlayForward();
  actionBarTween.ResetToBeginning();
  NGUITools.SetActiveSelf(actionBarTween.gameObject, false);
 }

 /// <summary>
 /// When the bar's animation ends, a finished close hides the bar, while a finished open moves the
 /// scroll view just enough for the whole card to be inside its clip area.
 /// </summary>
 private void OnActionBarTweenFinished() {
  // Ignore this event if we are disabled or not ready to open the actionBar
  if (!enabled || !_actionBarEnabled) {
   return;
  }

  // The card's bounds are taken relative to the scroll view that contains its action bar.
  var scrollPanel = NGUITools.FindInParents<UIScrollView>(actionBarGrid.transform);
  var bounds = NGUIMath.CalculateRelativeWidgetBounds(scrollPanel.transform, transform);

  if (actionBarTween.direction == AnimationOrTween.Direction.Reverse) {
   NGUITools.SetActiveSelf(actionBarTween.gameObject, false);
   return;
  }

  var constrainOffset = scrollPanel.panel.CalculateConstrainOffset(bounds.min, bounds.max);
  // Offsets shorter than about a third of a pixel (squared length 0.1) are ignored; the target is
  // rounded to whole pixels and reached with a spring of strength 26.
  if (constrainOffset.sqrMagnitude > .1f) {
   var tVec = scrollPanel.transform.localPosition + constrainOffset;
   tVec.x = Mathf.Round(tVec.x);
   tVec.y = Mathf.Round(tVec.y);
   SpringPosition.Begin(scrollPanel.panel.gameObject, tVec, 26);
  }
 }

 /// <summary>
 /// Only the equip and unequip clicks are wired here. The tween callback is added with oneShot
 /// false, so it runs on every finish, not just the first.
 /// </summary>
 private void Start() {
  EventDelegate.Add(equip.onClick, EquipItem);
  EventDelegate.Add(unequip.onClick, UnEquipItem);
  EventDelegate.Add(toggle.onChange, OnToggleChanged);
  EventDelegate.Add(actionBarTween.onFinished, OnActionBarTweenFinished, false);
 }
}
