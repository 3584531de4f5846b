/*
 * Collects one item type and one rarity from UI signal handlers into two fields. On submit, it
 * builds a TypeRarityFilter from them, stores it on the shared dialog context and asks the dialog
 * to show the filtered listing. The two can be picked in any order and re-picked freely, but
 * submission does nothing until both hold a real choice.
 */
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity.UI;

public class AuctionHouseFilterView : DialogViewBase<AuctionHouseDialogContext>
{
    /// <summary>
    /// Both start unpicked (Unknown) and keep the last choice; nothing clears them between
    /// submissions.
    /// </summary>
    private ItemRarity _selectedRarity = ItemRarity.Unknown;
    private ItemType _selectedItemType = ItemType.Unknown;

    // Called by View UI signals
    public void OnWeaponSelected()
    {
        _selectedItemType = ItemType.Weapon;
    }

    public void OnArmorSelected()
    {
        _selectedItemType = ItemType.Armor;
    }

    public void OnStorageSelected()
    {
        _selectedItemType = ItemType.Storage;
    }

    public void OnEngineSelected()
    {
        _selectedItemType = ItemType.Engine;
    }

    public void OnComputerSelected()
    {
        _selectedItemType = ItemType.Computer;
    }

    public void OnHarvesterSelected()
    {
        _selectedItemType = ItemType.Harvester;
    }

    public void OnSpecialSelected()
    {
        _selectedItemType = ItemType.Special;
    }

    // Rarities
    public void OnUncommonSelected()
    {
        _selectedRarity = ItemRarity.Uncommon;
    }

    public void OnRareSelected()
    {
        _selectedRarity = ItemRarity.Rare;
    }

    public void OnUltraRareSelected()
    {
        _selectedRarity = ItemRarity.UltraRare;
    }

    public void OnLegendarySelected()
    {
        _selectedRarity = ItemRarity.Legendary;
    }

    public void OnPrecursorSelected()
    {
        _selectedRarity = ItemRarity.Precursor;
    }

    public void OnUltimateSelected()
    {
        _selectedRarity = ItemRarity.Ultimate;
    }

    // Called by UI
    public void OnSubmitRarityTypeQuery()
    {
        // Both must be picked; e.g. choosing Rare with no item type returns here, leaving the
        // context's filter as it was.
        if(_selectedRarity == ItemRarity.Unknown ||
           _selectedItemType == ItemType.Unknown)
        {
            return;
        }

        // A new object is created on every submit, and the listing context detects filter changes
        // by reference, so even resubmitting the same pair counts as a change there.
        mDialogContext.filter = new TypeRarityFilter
        {
            rarity = _selectedRarity,
            type = _selectedItemType
        };

        mDialogContext.dialog.ShowFilteredItemListing();
    }
}
