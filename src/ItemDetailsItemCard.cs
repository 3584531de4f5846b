/*
 * Selectable tab for one item in the item details popup. Assigning an item loads its icon, sets
 * the label to the item's class name, renames the object to a sort key and deselects the tab.
 * Clicking the tab while it is selected writes its item into the shared ItemDetailsContext as the
 * base item. The context is looked up from the enclosing ItemDetailsPopup on Start and on spawn.
 * Despawning drops the context, unloads the icon texture and deselects the tab so a pooled card
 * keeps no state.
 */
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

[RequireComponent(typeof(SBUITab))]
public class ItemDetailsItemCard : MonoBehaviour {
 #region Constants

 /// <summary>
 /// Type order used as the first part of the sort key, so weapon keys come before armor keys and so
 /// on down to specials.
 /// </summary>
 private const int WeaponSortOrder = 1;
 private const int ArmorSortOrder = 2;
 private const int StorageSortOrder = 3;
 private const int HarvesterSortOrder = 4;
 private const int EngineSortOrder = 5;
 private const int ComputerSortOrder = 6;
 private const int SpecialSortOrder = 7;

 #endregion

 #region Instance Fields

 public UITexture icon;
 public UILabel text;
 public string resourcePath;

 private EquipmentItem _item;
 private SBUITab _toggle;
 private UIToggle _hack;

 #endregion

 #region Properties

 /// <summary>
 /// The setter needs a non-null item and must run after Awake, since it reads value.Icon and uses
 /// the tab found there.
 /// </summary>
 public virtual EquipmentItem item {
  get {
   return _item;
  }
  set {
   _item = value;
   LoadItemTexture(value.Icon);

   SetTextField();
   _toggle.isSelected = false;
  }
 }

 public int toggleGroup {
  get {
   return _toggle.toggleGroup;
  }
  set {
   _toggle.toggleGroup = value;
  }
 }

 #endregion

 #region Protected Fields

 /// <summary>
 /// Shared popup state; null until Start or OnSpawned finds it, and again after despawn.
 /// </summary>
 protected ItemDetailsContext dialogContext;

 #endregion

 #region private methods

 private void LoadItemTexture(ItemIcon itemIcon) {
  string path = string.Format("{0}/{1}", resourcePath, itemIcon);
  var tex = Resources.Load<Texture2D>(path);

  // A missing texture is only logged, leaving the previous icon in place.
  if (tex == null) {
   this.LogD(string.Format("did not load {0}", path));
   return;
  }

  icon.mainTexture = tex;
 }

 /// <summary>
 /// Casts the item to the subclass matching its Type to read its class; a type not listed leaves
 /// the name and label unchanged.
 /// </summary>
 protected virtual void SetTextField() {
  switch (_item.Type) {
   case ItemType.Weapon: {
     var weapon = (WeaponItem)_item;
     name = ItemSortKey(WeaponSortOrder, (int)weapon.Class);
     text.text = weapon.Class.Name();
    }
    break;
   case ItemType.Armor: {
     var armor = (ArmorItem)_item;
     name = ItemSortKey(ArmorSortOrder, (int)armor.Class);
     text.text = armor.Class.Name();
    }
    break;
   case ItemType.Storage: {
     var storage = (StorageItem)_item;
     name = ItemSortKey(StorageSortOrder, (int)storage.Class);
     text.text = storage.Class.Name();
    }
    break;
   case ItemType.Harvester: {
     var harvester = (HarvesterItem)_item;
     name = ItemSortKey(HarvesterSortOrder, (int)harvester.Class);
     text.text = harvester.Class.Name();
    }
    break;
   case ItemType.Engine: {
     var engine = (EngineItem)_item;
     name = ItemSortKey(EngineSortOrder, (int)engine.Class);
     text.text = engine.Class.Name();
    }
    break;
   case ItemType.Computer: {
     var computer = (ComputerItem)_item;
     name = ItemSortKey(ComputerSortOrder, (int)computer.Class);
     text.text = computer.Class.Name();
    }
    break;
   case ItemType.Special: {
     var special = (SpecialItem)_item;
     name = ItemSortKey(SpecialSortOrder, (int)special.Class);
     text.text = special.Class.Name();
    }
    break;
  }
 }

 /// <summary>
 /// Two-digit padding makes string order follow numeric order; a weapon of class 3 gives 01-03,
 /// which sorts before any armor key such as 02-00.
 /// </summary>
 private static string ItemSortKey(int typeSortOrder, int typeClass) {
  return string.Format("{0:D2}-{1:D2}", typeSortOrder, typeClass);
 }

 #endregion

 #region private MonoBehavior extensions

 protected virtual void Awake() {
  _toggle = GetComponent<SBUITab>();
  EventDelegate.Add(_toggle.onClick, () => SetContextItem());
 }

 private void SetContextItem() {
  // Only a selected tab whose item differs from the current base item updates the context.
  if (dialogContext != null && _toggle.isSelected && dialogContext.baseItem != _item) {
   dialogContext.baseItem = _item;
  }
 }

 protected virtual void Start() {
  if (dialogContext == null) {
   // Start covers the first activation and OnSpawned each reuse from the pool; both skip the
   // lookup once a context is set.
   dialogContext = NGUITools.FindInParents<ItemDetailsPopup>(gameObject).context;
  }
 }

 protected virtual void OnSpawned() {
  if (dialogContext == null) {
   dialogContext = NGUITools.FindInParents<ItemDetailsPopup>(gameObject).context;
  }
 }

 protected virtual void OnDespawned() {
  // The texture is detached from the widget before it is unloaded.
  var tex = icon.mainTexture;
  icon.mainTexture = null;
  Resources.UnloadAsset(tex);
  // The next spawn looks up the context of the popup it is spawned under.
  dialogContext = null;

  ResetToggle();
 }

 private void ResetToggle() {
  // Garbage Collection Hack -- There appears to be a bug in the way NGUI handles isSelected 
  // on toggles that causes _current references to not be cleared.

  if (!_hack) {
   _hack = _toggle.GetComponent<UIToggle>();
  }

  // NGUI won't turn off a grouped toggle unless optionCanBeNone is set, so it is raised only
  // around the deselect and then restored.
  _hack.optionCanBeNone = true;
  _toggle.isSelected = false;
  _hack.optionCanBeNone = false;
 }

 #endregion
}
