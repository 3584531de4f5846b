/*
 * Scroll view of equipment item cards: each spawned card gets its item and the context's view
 * context, and after a refresh the card table is flagged to lay its cards out again.
 */
using TheInfiniteBlack.Library.Items;
using UnityEngine;

public abstract class GeneralItemScrollViewBase<T> : GeneralScrollViewBase<EquipmentItem, T>
 where T : IItemScrollViewContext {
 public UITable cardTableRoot;

 protected override void OnRefreshView() {
  cardTableRoot.repositionNow = true;
 }

 protected override GeneralScrollViewCardBase InitializeCard(Transform cardTrans, EquipmentItem item) {
  var card = cardTrans.GetComponent<EquipmentItemCardBase>();
  card.InitializeCard(item, context.viewContext);
  return card;
 }

 protected override void OnDisable() {
  base.OnDisable();
  Resources.UnloadUnusedAssets();
 }
}
