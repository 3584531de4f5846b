using UnityEngine;
using System.Collections.Generic;
using TheInfiniteBlack.Library.Items;

/// <summary>
/// Displays the set of equipment items available for purchase in the market component
/// </summary>
public class ItemMarketView : MonoBehaviour {
    /// <summary>
    /// The reference to the scroll view component responsible for listing all the items
    /// </summary>
    public GeneralEquipmentItemScrollView itemScrollView;

    /// <summary>
    /// The list is reused each frame to avoid allocations; 50 is only its starting capacity.
    /// </summary>
    private readonly List<EquipmentItem> _currentItemList = new List<EquipmentItem>(50);

    #region Properties

    /// <summary>
    /// The execution context for the market
    /// </summary>
    public StarportDialogContext context { get; set; }

    #endregion // end Properties

    #region State Methods

    /// <summary>
    /// Shows this game object
    /// </summary>
    public void Show() {
        _currentItemList.Clear();
        NGUITools.SetActiveSelf(gameObject, true);
    }

    /// <summary>
    /// Hides this game object
    /// </summary>
    public void Hide() {
        _currentItemList.Clear();
        itemScrollView.ClearData();
        NGUITools.SetActiveSelf(gameObject, false);
    }

    #endregion // State Methods

    #region MonoBehaivor Methods

    /// <summary>
    /// The list is rebuilt from the starport inventory every frame, so context and context.starport
    /// must be set while the view is active.
    /// </summary>
    void Update() {
        _currentItemList.Clear();
        _currentItemList.AddRange(context.starport.Inventory);
        itemScrollView.SetData(_currentItemList, EquipmentItemActionContext.Starport);
    }

    #endregion // MonoBehaivor Methods
}
