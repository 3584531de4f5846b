/*
 * Feeds the bank item list with the bank's items of the chosen itemType, queried afresh on each
 * read.
 */
using System.Collections.Generic;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Library.Items;
using System.Linq;

public class BankViewContext : IItemScrollViewContext, IGeneralScrollViewContext<EquipmentItem>
{
    public ItemViewContext viewContext
    {
        get
        {
            return ItemViewContext.Bank;
        }
    }

    public ItemType itemType { get; set; }

    public bool hasChanged
    {
        get
        {
            // Always true, so any view checking it treats every read as new data.
            return true;
        }
    }

    public IEnumerable<EquipmentItem> items
    {
        get
        {
            // A lazy Where, so changing itemType affects the next enumeration, e.g. Weapon yields
            // only the bank's weapons.
            return TibProxy.gameState.Bank.Items.Where(i => i.Type == itemType);
        }
    }
}
