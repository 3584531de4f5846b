/*
 * Supplies live data to the starport market views: the game state's local starport inventory for
 * the item list, and the player's ship cargo for the resource rows. Every property is computed
 * from TibProxy.gameState on each read, so values follow the current ship with no refresh step.
 * Every max buy value is the same free cargo figure, each half value is its max rounded to an int,
 * and each max sell value is the amount held. StarportDialog sets and clears the starport field.
 */
using System.Collections.Generic;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class StarportDialogContext : IItemScrollViewContext, IGeneralScrollViewContext<EquipmentItem>
{
    public int lastChangeFlagId;
    
    /// <summary>
    /// Set by StarportDialog when a StarPort's detail is shown, and set to null on hide.
    /// </summary>
    public TheInfiniteBlack.Library.Entities.StarPort starport;

    public ItemViewContext viewContext
    {
        get { return ItemViewContext.Starport; }
    }

    public bool hasChanged
    {
        // Always true, so readers of this context treat the item list as changed on every check.
        get { return true; }
    }

    public IEnumerable<EquipmentItem> items
    {
        // Reads the game state's local starport rather than the starport field, and returns an
        // empty list when there is none.
        get { return TibProxy.gameState.Local.StarPort == null
                         ? new List<EquipmentItem>()
                         : TibProxy.gameState.Local.StarPort.Inventory; }
    }

    /// <summary>
    /// ResourceMarketView compares resource change event sources against this ship.
    /// </summary>
    public TheInfiniteBlack.Library.Entities.Ship ship
    {
        get
        {
            return TibProxy.gameState.MyShip;
        }
    }

    public int shipCargoSpace
    {
        get { return TibProxy.gameState.MyShip.ResourceCapacity; }
    }

    public int shipMetals
    {
        get { return TibProxy.gameState.MyShip.Metals; }
    }

    public int shipOrganics
    {
        get { return TibProxy.gameState.MyShip.Organics; }
    }

    public int shipGas
    {
        get { return TibProxy.gameState.MyShip.Gas; }
    }

    public int shipRadioactives
    {
        get { return TibProxy.gameState.MyShip.Radioactives; }
    }

    public int shipDarkmatter
    {
        get { return TibProxy.gameState.MyShip.DarkMatter; }
    }

    /// <summary>
    /// The whole cargo is subtracted from capacity. Example: capacity 100 with 30 metals and
    /// nothing else gives maxBuyMetals 70.
    /// </summary>
    public int maxBuyMetals
    {
        get { return shipCargoSpace - shipCargo; }
    }

    /// <summary>
    /// The sum of all five resources, used by every max buy property.
    /// </summary>
    private int shipCargo
    {
        get { return shipMetals + shipOrganics + shipGas + shipRadioactives + shipDarkmatter; }
    }

    public int halfBuyMetals
    {
        // Example: free space 70 gives 35; free space 3 gives 1.5, which rounds to 2.
        get { return Mathf.RoundToInt(maxBuyMetals / 2f); }
    }

    public int maxSellMetals
    {
        get { return shipMetals; }
    }

    public int halfSellMetals
    {
        // Example: 7 metals gives 3.5, which rounds to 4.
        get { return Mathf.RoundToInt(shipMetals / 2f); }
    }

    public int maxBuyOrganics
    {
        // Every max buy property returns the same free space figure, whichever resource it names.
        get { return shipCargoSpace - shipCargo; }
    }

    public int halfBuyOrganics
    {
        get { return Mathf.RoundToInt(maxBuyOrganics / 2f); }
    }

    public int maxSellOrganics
    {
        get { return shipOrganics; }
    }

    public int halfSellOrganics
    {
        get { return Mathf.RoundToInt(shipOrganics / 2f); }
    }

    public int maxBuyGas
    {
        get { return shipCargoSpace - shipCargo; }
    }

    public int halfBuyGas
    {
        get { return Mathf.RoundToInt(maxBuyGas / 2f); }
    }

    public int maxSellGas
    {
        get { return shipGas; }
    }

    public int halfSellGas
    {
        get { return Mathf.RoundToInt(shipGas / 2f); }
    }

    public int maxBuyRadioactives
    {
        get { return shipCargoSpace - shipCargo; }
    }

    public int halfBuyRadioactives
    {
        get { return Mathf.RoundToInt(maxBuyRadioactives / 2f); }
    }

    public int maxSellRadioactives
    {
        get { return shipRadioactives; }
    }

    public int halfSellRadioactives
    {
        get { return Mathf.RoundToInt(shipRadioactives / 2f); }
    }

    public int maxBuyDarkmatter
    {
        get { return shipCargoSpace - shipCargo; }
    }

    public int halfBuyDarkmatter
    {
        get { return Mathf.RoundToInt(maxBuyDarkmatter / 2f); }
    }

    public int maxSellDarkmatter
    {
        get { return shipDarkmatter; }
    }

    public int halfSellDarkmatter
    {
        get { return Mathf.RoundToInt(shipDarkmatter / 2f); }
    }
}
