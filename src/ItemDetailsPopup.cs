using System;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class ItemDetailsPopup : DialogBase {
    /*
    All Panels are useful here because it's expected that this panel will be modified.
    If this panel just used the 'dialog' panel, then we would not have access to elements for each frame.
    */
    public UIPanel rarityPanel;
    public UIPanel rankPanel;

    public ItemDetailsCard itemDetails;
    public UIGrid rarityListingGrid;
    public UIGrid rankListingGrid;

    public ItemDetailsItemCard itemCardPrefab;
    public ItemDetailsRarityCard rarityCardPrefab;
    public ItemDetailsRankCard rankCardPrefab;

    public ItemDetailsContext context { get; private set; }

    private ItemDetailsItemCard _itemCard;

    /// <summary>
    /// The rarity and rank panels sit one and two depths above the main panel so their lists draw
    /// on top of it.
    /// </summary>
    public int baseDepth {
        get {
            return panel.depth;
        }
        set {
            panel.depth = value;
            rarityPanel.depth = panel.depth + 1;
            rankPanel.depth = rarityPanel.depth + 1;
        }
    }

    protected override bool ProcessArgs(object[] args) {
        if (args.Length != 1) {
            throw new ArgumentException("Expected args length is 1.");
        }
        
        // This is the only path taken from ProcessArgs, and it returns false without calling Show,
        // so whatever shows the dialog must happen outside this method.
        ShowAsPopupInternal(UIPanel.nextUnusedDepth, (EquipmentItem)args[0]);
        return false;
    }

    private void ShowAsPopupInternal(int basePanelDepth, EquipmentItem item) {
        // Here depth is set before the item, which is harmless because setting the depth does not
        // read hasRank.
        baseDepth = basePanelDepth;
        
        context.baseItem = item;
        rankListingGrid.gameObject.SetActive(context.hasRank);
    }

    private void ShowInternal(int basePanelDepth, EquipmentItem item) {
        // must set item first! this determines the 'hasRank' value that we want before showing:
        context.baseItem = item;
        rankListingGrid.gameObject.SetActive(context.hasRank);
        
        baseDepth = basePanelDepth;

        Show();
    }
    
    protected void SetSelectedItem(EquipmentItem item) {
        context.baseItem = item;
    }

    protected override void OnRegisterEventHandlers() {
    }

    protected override void OnUnRegisterEventHandlers() {
    }

    /// <summary>
    /// The context must exist before the listings are built, because every rarity and rank card
    /// keeps a reference to it.
    /// </summary>
    protected override void OnAwake() {
        panel = GetComponent<UIPanel>();
        context = new ItemDetailsContext();
        itemDetails.dialogContext = context;
        
        InitializeRarityListing();
        InitializeRankListing();
    }

    /// <summary>
    /// The item card (made once from its prefab) shows the base item.
    /// </summary>
    protected override void OnShow() {
        if (_itemCard == null) {
            _itemCard = NGUITools.AddChild(gameObject, itemCardPrefab.gameObject).GetComponent<ItemDetailsItemCard>();
        }
        if (context.baseItem != null) {
            _itemCard.item = context.baseItem;
        }
    }

    protected override void OnHide() {
        base.OnHide();
        // Clearing the item stamps a new frame and hides the rank row, so a reopened popup does
        // not show the last item's selections.
        context.baseItem = null;
    }
    
    private void InitializeRarityListing() {
        Array rarities = Enum.GetValues(typeof(ItemRarity));
        
        foreach (ItemRarity rarity in rarities) {
            // sbyte.MinValue is the same "unset" marker used for ship class; it gets no card.
            if ((int)rarity == sbyte.MinValue) {
                // Value is used internally.
                continue;
            }
            
            var rarityCard = NGUITools.AddChild(rarityListingGrid.gameObject, rarityCardPrefab.gameObject)
                                      .GetComponent<ItemDetailsRarityCard>();
            rarityCard.rarity = rarity;
            rarityCard.dialogContext = context;
        }
        
        rarityListingGrid.Reposition();
    }
    
    /// <summary>
    /// I018 - Add RankListing Items for added usability.
    /// </summary>
    private void InitializeRankListing() {
        // The loop starts at 1 because ranks start at one; index 0 of NUMERALS never gets a card.
        for (int i = 1; i < Util.NUMERALS.Length; i++) {
            var rankCard = NGUITools.AddChild(rankListingGrid.gameObject, rankCardPrefab.gameObject)
                                      .GetComponent<ItemDetailsRankCard>();
            rankCard.rank = i;
            rankCard.dialogContext = context;
        }
        
        rankListingGrid.Reposition();

        // I018 - center on the first item in the list.
        var scrollView = rankListingGrid.transform.parent.GetComponent<UIScrollView>();
        scrollView.ResetPosition();
        
        var centerOnChild = rankListingGrid.GetComponent<UICenterOnChild>();
		if (centerOnChild) {
            // Centering runs once on open; it is then disabled so it does not fight with later
            // scrolling and with ScrollToSelected.
            centerOnChild.onFinished = () => centerOnChild.enabled = false;
        }
    }
}
