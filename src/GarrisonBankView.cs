/*
 * Lists equipment items for the garrison dialog's bank tab. The items come from the player's own
 * ship inventory or from the garrison's inventory, whichever Show method was called last. Each
 * frame, Update rebuilds a reused list from that source and hands it to the scroll view together
 * with the context, so the view knows which item actions apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class GarrisonBankView : MonoBehaviour
{
    public GeneralEquipmentItemScrollView itemScrollView;

    public GarrisonDialogContext dialogContext { get; set; }

    private EquipmentItemActionContext _itemActionContext;

    private int _prevItemCount;

    /// <summary>
    /// Reused every frame: it is cleared and refilled rather than reallocated.
    /// </summary>
    private readonly List<EquipmentItem> _currentItemList = new List<EquipmentItem>(50);

    public void ShowShipInventory()
    {
        _itemActionContext = EquipmentItemActionContext.InventorySelf;
    }

    public void ShowGarrisonBank()
    {
        _itemActionContext = EquipmentItemActionContext.GarrisonBank;
    }

    private void OnEnable()
    {
        _currentItemList.Clear();
    }

    private void OnDisable()
    {
        _currentItemList.Clear();
    }

    private void Update()
    {
        _currentItemList.Clear();

        switch (_itemActionContext)
        {
            case EquipmentItemActionContext.InventorySelf:
                {
                    if (TibProxy.gameState != null &&
                        TibProxy.gameState.MyShip != null)
                    {
                        _currentItemList.AddRange(TibProxy.gameState.MyShip.Inventory);
                    }
                }
                break;

            case EquipmentItemActionContext.GarrisonBank:
                {
                    // dialogContext itself has no null check, so GarrisonDialog has to assign it
                    // before this view updates.
                    if (dialogContext.garrison != null)
                    {
                        _currentItemList.AddRange(dialogContext.garrison.Inventory);
                    }
                }
                break;

            default:
                break;
        }

        // When the count changes, for example from 12 to 8 after an item leaves, the scroll view
        // is asked to pull its content back within bounds.
        if (_prevItemCount != _currentItemList.Count)
        {
            itemScrollView.RestrictWithinBounds(true);
        }

        _prevItemCount = _currentItemList.Count;

        itemScrollView.SetData(_currentItemList, _itemActionContext);
    }
}
