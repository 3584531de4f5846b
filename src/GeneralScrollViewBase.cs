/*
 * Base for scroll views that show one pooled card per item of a context. RefreshView does nothing
 * unless the context reports a change. Otherwise it despawns every card and spawns and initializes
 * one per item through the subclass's InitializeCard. It then lets the subclass relayout in
 * OnRefreshView.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using TheInfiniteBlack.Unity;
using UnityEngine;

public abstract class GeneralScrollViewBase<T1, T2> : MonoBehaviour where T2 : IGeneralScrollViewContext<T1> {
 public Transform prefItemCard;
 public UIScrollView cardScrollView;
 public SpawnPool cardSpawnPool;

 public T2 context;

 private bool _refreshView;

 protected abstract GeneralScrollViewCardBase InitializeCard(Transform spawnedTrans, T1 item);
 protected abstract void OnRefreshView();

 protected virtual void CreateCards() {
  foreach (var item in context.items) {
   // Each item gets a fresh card from the pool, and Refresh draws it once the subclass has
   // initialized it.
   var spawnedTrans = cardSpawnPool.Spawn(prefItemCard);
   var card = InitializeCard(spawnedTrans, item);
   card.Refresh();
  }
 }

 [ContextMenu("RefreshView")]
 public void RefreshView() {
  // An unchanged context leaves the current cards and scroll position untouched.
  if (!context.hasChanged) return;

  this.LogD("Context Has Changed");
  _refreshView = true;

  Clear();
  // The position is reset both before the cards are rebuilt and again after OnRefreshView has laid
  // them out.
  cardScrollView.ResetPosition();
  CreateCards();
  OnRefreshView();
  cardScrollView.ResetPosition();
 }

 [ContextMenu("Dump Context Items")]
 public void DumpContextItems() {
  this.LogD(string.Format("Context Count: {0}", context.items.Count()));

  foreach (var item in context.items) {
   this.LogD(string.Format("{0}", item.ToString()));
  }
 }

 public virtual void Clear() {
  cardSpawnPool.DespawnAll();
 }

 protected virtual void Awake() {
  // Without an assigned pool, the first SpawnPool found among the children is used.
  if (!cardSpawnPool) {
   cardSpawnPool = GetComponentInChildren<SpawnPool>();
  }
 }

 protected virtual void OnEnable() { }

 protected virtual void OnDisable() {
  Resources.UnloadUnusedAssets();
 }

 #region Private Methods

 private IEnumerator RefreshViewCoroutine() {
  while (true) {
   yield return null;

   if (!_refreshView) continue;

   Clear();
   CreateCards();
   OnRefreshView();
   cardScrollView.ResetPosition();
   _refreshView = false;

   yield return null;
  }
 }

 #endregion
}
