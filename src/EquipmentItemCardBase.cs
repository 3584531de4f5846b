/*
 * Base for scroll-view cards that display one EquipmentItem: it keeps the item, names the
 * GameObject after it, loads the icon texture from Resources and keeps a UIToggle on the object.
 * InitializeCard assigns the item and name, and Refresh reaches LoadItemTexture through
 * UpdateVisuals. The secondary action methods are virtual hooks for subclasses, and AuctionItem is
 * the only one with a body here. OnDespawned clears the item, name, equipped flag and icon so the
 * card can be initialized again.
 */
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using Spellbook.Unity.SBUI;

public abstract class EquipmentItemCardBase : GeneralScrollViewCardBase {
    public UITexture itemIcon;
    public UIToggle toggle;

    public string resourcePath = "items";

    /// <summary>
    /// This is the context for the EquipmentCard object.
    /// </summary>
    /// <value>The view context.</value>
    public ItemViewContext viewContext { get; set; }

    /// <summary>
    /// Value to note if this EquipmentCard represents a togglable item.
    /// </summary>
    /// <value><c>true</c> if this instance is toggle; otherwise, <c>false</c>.</value>
    public bool isToggle {
        get {
            return toggle.enabled;
        }
        // Adds a UIToggle when the field is empty, so the assignment after it has a target.
        set {
            if (!toggle) {
                toggle = gameObject.AddComponent<UIToggle>();
            }

            toggle.enabled = value;
        }
    }

    /// <summary>
    /// Value that is unused, and just carried over from the UIToggle object.
    /// not sure if there would be any event for this, i just don't use it.
    /// </summary>
    /// <value>The value.</value>
    public bool toggleOptionCanBeNone {
        get {
            return toggle.optionCanBeNone;
        }
        set {
            if (!toggle) {
                toggle = gameObject.AddComponent<UIToggle>();
            }

            toggle.optionCanBeNone = value;
        }

    }
    
    public EquipmentItem item { get; protected set; }

    protected UIWidget mWidget;

    protected bool mIsEquipped = false;
    public virtual bool isEquipped {
        get {
            return mIsEquipped;
        }
        // item must already be set, since both branches read its LongName; an equipped card gets a
        // leading underscore in its name.
        set {
            if (value) {
                name = "_" + item.LongName;
            }
            else {
                name = item.LongName;
            }

            mIsEquipped = value;
        }
    }

    /// <summary>
    /// Stores the context first, then goes through the one-argument overload, so a subclass
    /// override of that overload runs on both paths.
    /// </summary>
    public virtual void InitializeCard(EquipmentItem itm, ItemViewContext ctx) {
        viewContext = ctx;
        InitializeCard(itm);
    }

    public virtual void InitializeCard(EquipmentItem itm) {
        item = itm;
        name = item.LongName;
    }

    public override void Refresh() {
        UpdateVisuals();
    }

    protected virtual void UpdateVisuals() {
        LoadItemTexture();
    }

    #region Secondary Button Actions
    public virtual void AuctionItem() {
        DialogManager.ShowDialog<CreateAuctionDialog>(item);
    }

    public virtual void ItemToBank() {

    }

    public virtual void ItemToInventory() {

    }

    public virtual void ItemToGarrison() {

    }

    public virtual void EquipItem() {
    }

    public virtual void UnEquipItem() {
    }

    public virtual void UpgradeItem() {

    }

    public virtual void JettisonItem() {
    }

    public virtual void BuyItem() {

    }

    public virtual void SellItem() {

    }
    #endregion
    
    #region Refactored Methods
    /// <summary>
    /// Loads resourcePath/Icon, for example items/&lt;icon&gt; with the default path; when the
    /// asset is missing it only logs, and the widget keeps its previous texture.
    /// </summary>
    protected void LoadItemTexture() {
        string fileName = string.Format("{0}/{1}", resourcePath, item.Icon);
        Texture2D tex   = Resources.Load<Texture2D>(fileName);

        if (tex == null) {
            this.LogD(string.Format("did not load {0}", fileName));
        }
        else {
            itemIcon.mainTexture = tex;
        }
    }

    /// <summary>
    /// The widget's reference is cleared before the asset is unloaded, so the UITexture is not left
    /// holding the unloaded texture.
    /// </summary>
    protected void UnloadItemTexture() {
        var tex               = itemIcon.mainTexture;
        itemIcon.mainTexture  = null;
        
        Resources.UnloadAsset(tex);
    }
    #endregion

    /// <summary>
    /// Caches the widget and toggle, adding a UIToggle if the object has none, so the toggle
    /// getters have a component to read.
    /// </summary>
    protected virtual void Awake() {
        mWidget = GetComponent<UIWidget>();
        toggle = GetComponent<UIToggle>();

        if (!toggle) {
            toggle = gameObject.AddComponent<UIToggle>();
        }
    }
    protected virtual void OnSpawned() {
        this.LogD(string.Format("Spawning - {0}", name));
    }
    
    protected virtual void OnDespawned() {
        this.LogD(string.Format("Despawning - {0}", name));
        name              = "EquipmentItemCard (Clone)";
        item              = null;
        // Cleared directly rather than through isEquipped, because that setter reads item.LongName
        // and item is null at this point.
        mIsEquipped       = false;
        
        UnloadItemTexture();
    }
}
