/*
 * Drives the starport resource market panel, which has a row of buy and sell buttons for each of
 * five resources. UpdateVisuals reads the shared StarportDialogContext and, through
 * UpdateResourceRow, shows or hides each button and stores its quantity and cost. The button
 * handlers send trade requests to TibProxy.gameState, and the Half handlers read back the quantity
 * stored on their button. The context must be assigned before UpdateVisuals does anything. A
 * subscription made in OnEnable redraws the rows when this ship's resources change.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class ResourceMarketView : MonoBehaviour
{
    /// <summary>
    /// Each resource has a max, half and single button for buying and for selling.
    /// UpdateResourceRow writes their quantity (positive for buying, negative for selling) and
    /// cost, and the Half handlers read that quantity back.
    /// </summary>
    public ResourceExchangeButton buyMaxMetals;
    public ResourceExchangeButton buyHalfMetals;
    public ResourceExchangeButton buySingleMetal;
    
    public ResourceExchangeButton sellAllMetals;
    public ResourceExchangeButton sellHalfMetals;
    public ResourceExchangeButton sellSingleMetal;

    public ResourceExchangeButton buyMaxOrganics;
    public ResourceExchangeButton buyHalfOrganics;
    public ResourceExchangeButton buySingleOrganic;

    public ResourceExchangeButton sellAllOrganics;
    public ResourceExchangeButton sellHalfOrganics;
    public ResourceExchangeButton sellSingleOrganic;

    public ResourceExchangeButton buyMaxGas;
    public ResourceExchangeButton buyHalfGas;
    public ResourceExchangeButton buySingleGas;

    public ResourceExchangeButton sellAllGas;
    public ResourceExchangeButton sellHalfGas;
    public ResourceExchangeButton sellSingleGas;

    public ResourceExchangeButton buyMaxRadioactives;
    public ResourceExchangeButton buyHalfRadioactives;
    public ResourceExchangeButton buySingleRadioactive;

    public ResourceExchangeButton sellAllRadioactives;
    public ResourceExchangeButton sellHalfRadioactives;
    public ResourceExchangeButton sellSingleRadioactive;

    public ResourceExchangeButton buyMaxDarkmatter;
    public ResourceExchangeButton buyHalfDarkmatter;
    public ResourceExchangeButton buySingleDarkmatter;

    public ResourceExchangeButton sellAllDarkmatter;
    public ResourceExchangeButton sellHalfDarkmatter;
    public ResourceExchangeButton sellSingleDarkmatter;

    /// <summary>
    /// Assigned by StarportDialog.OnShow. Its properties read the ship live from the game state on
    /// each access, so nothing here is cached between updates.
    /// </summary>
    public StarportDialogContext context;

    /// <summary>
    /// Both trade calls take counts in the order organics, gas, metals, radioactives, dark matter,
    /// so metals always go in the third argument. Sell handlers pass a positive count.
    /// </summary>
    public void SellAlllMetals()
    {
        // The max sell amount is every metal unit the ship holds.
        TibProxy.gameState.DoResourcesSell(0, 0, context.maxSellMetals, 0, 0);
    }

    public void SellHalfMetals()
    {
        // UpdateResourceRow stores sell quantities as negative numbers, so the minus sign turns
        // them back into a positive count. Example: 7 metals gives halfSellMetals 4, the button
        // holds -4, and 4 are sold.
        TibProxy.gameState.DoResourcesSell(0, 0, -sellHalfMetals.quantity, 0, 0);
    }

    public void SellSingleMetal()
    {
        TibProxy.gameState.DoResourcesSell(0, 0, 1, 0, 0);
    }

    public void BuyMaxMetals()
    {
        // The max buy amount is the ship's free cargo space across all resources, not only space
        // left for metals.
        TibProxy.gameState.DoResourcesBuy(0, 0, context.maxBuyMetals, 0, 0);
    }

    public void BuyHalfMetals()
    {
        // The stored quantity is positive for buying. When the max is 2, the half button holds 2
        // rather than 1.
        TibProxy.gameState.DoResourcesBuy(0, 0, buyHalfMetals.quantity, 0, 0);
    }

    public void BuySingleMetal()
    {
        TibProxy.gameState.DoResourcesBuy(0, 0, 1, 0, 0);
    }
    
    /// <summary>
    /// Same pattern as the metals handlers, with organics in the first argument.
    /// </summary>
    public void SellAlllOrganics()
    {
        TibProxy.gameState.DoResourcesSell(context.maxSellOrganics, 0, 0, 0, 0);
    }

    public void SellHalfOrganics()
    {
        TibProxy.gameState.DoResourcesSell(-sellHalfOrganics.quantity, 0, 0, 0, 0);
    }

    public void SellSingleOrganic()
    {
        TibProxy.gameState.DoResourcesSell(1, 0, 0, 0, 0);
    }

    public void BuyMaxOrganics()
    {
        TibProxy.gameState.DoResourcesBuy(context.maxBuyOrganics, 0, 0, 0, 0);
    }

    public void BuyHalfOrganics()
    {
        TibProxy.gameState.DoResourcesBuy(buyHalfOrganics.quantity, 0, 0, 0, 0);
    }

    public void BuySingleOrganic()
    {
        TibProxy.gameState.DoResourcesBuy(1, 0, 0, 0, 0);
    }
    
    /// <summary>
    /// Same pattern, with gas in the second argument.
    /// </summary>
    public void SellAlllGas()
    {
        TibProxy.gameState.DoResourcesSell(0, context.maxSellGas, 0, 0, 0);
    }

    public void SellHalfGas()
    {
        TibProxy.gameState.DoResourcesSell(0, -sellHalfGas.quantity, 0, 0, 0);
    }

    public void SellSingleGas()
    {
        TibProxy.gameState.DoResourcesSell(0, 1, 0, 0, 0);
    }

    public void BuyMaxGas()
    {
        TibProxy.gameState.DoResourcesBuy(0, context.maxBuyGas, 0, 0, 0);
    }

    public void BuyHalfGas()
    {
        TibProxy.gameState.DoResourcesBuy(0, buyHalfGas.quantity, 0, 0, 0);
    }

    public void BuySingleGas()
    {
        TibProxy.gameState.DoResourcesBuy(0, 1, 0, 0, 0);
    }
    
    /// <summary>
    /// Same pattern, with radioactives in the fourth argument.
    /// </summary>
    public void SellAlllRadioactives()
    {
        TibProxy.gameState.DoResourcesSell(0, 0, 0, context.maxSellRadioactives, 0);
    }

    public void SellHalfRadioactives()
    {
        TibProxy.gameState.DoResourcesSell(0, 0, 0, -sellHalfRadioactives.quantity, 0);
    }

    public void SellSingleRadioactive()
    {
        TibProxy.gameState.DoResourcesSell(0, 0, 0, 1, 0);
    }

    public void BuyMaxRadioactives()
    {
        TibProxy.gameState.DoResourcesBuy(0, 0, 0, context.maxBuyRadioactives, 0);
    }

    public void BuyHalfRadioactives()
    {
        TibProxy.gameState.DoResourcesBuy(0, 0, 0, buyHalfRadioactives.quantity, 0);
    }

    public void BuySingleRadioactive()
    {
        TibProxy.gameState.DoResourcesBuy(0, 0, 0, 1, 0);
    }
    
    /// <summary>
    /// Same pattern, with dark matter in the fifth argument.
    /// </summary>
    public void SellAlllDarkmatter()
    {
        TibProxy.gameState.DoResourcesSell(0, 0, 0, 0, context.maxSellDarkmatter);
    }

    public void SellHalfDarkmatter()
    {
        TibProxy.gameState.DoResourcesSell(0, 0, 0, 0, -sellHalfDarkmatter.quantity);
    }

    public void SellSingleDarkmatter()
    {
        TibProxy.gameState.DoResourcesSell(0, 0, 0, 0, 1);
    }

    public void BuyMaxDarkmatter()
    {
        TibProxy.gameState.DoResourcesBuy(0, 0, 0, 0, context.maxBuyDarkmatter);
    }

    public void BuyHalfDarkmatter()
    {
        TibProxy.gameState.DoResourcesBuy(0, 0, 0, 0, buyHalfDarkmatter.quantity);
    }

    public void BuySingleDarkmatter()
    {
        TibProxy.gameState.DoResourcesBuy(0, 0, 0, 0, 1);
    }

    /// <summary>
    /// Bulk sells pass no counts; the game state picks the amounts.
    /// </summary>
    public void SellAllNonMetalResources()
    {
        TibProxy.gameState.DoResourcesSellAllExceptMetals();
    }

    public void SellAllResources()
    {
        TibProxy.gameState.DoResourcesSellAll();
    }

    /// <summary>
    /// Sets the visibility, quantity and cost of one resource's three buttons for one direction.
    /// current is the ship's amount of this resource, space is total cargo capacity, and maxQty and
    /// halfQty are the context's max and half values for this direction.
    /// </summary>
    private void UpdateResourceRow(ResourceType resourceType, int space, int current, int maxQty, int halfQty,
                                   ResourceExchangeButton maxBtn,
                                   ResourceExchangeButton halfBtn,
                                   ResourceExchangeButton singleBtn,
                                   bool isSelling)
    {

        // This resource alone fills the hold, so every sell button is shown and every buy button
        // is hidden.
        if (current == space)
        {
            NGUITools.SetActiveSelf(singleBtn.gameObject, isSelling);
            NGUITools.SetActiveSelf(halfBtn.gameObject, isSelling);
            NGUITools.SetActiveSelf(maxBtn.gameObject, isSelling);
        }
        else
        {
            // A buy single button is always shown in this branch; a sell single button needs at
            // least one unit held. Half needs a half of 1 or more. Max is shown only when it
            // differs from half and exceeds 2. Example: max 3 gives half 2, so all three show. Max
            // 2 gives half 1, so max is hidden.
            NGUITools.SetActiveSelf(singleBtn.gameObject, !isSelling || current > 0);
            NGUITools.SetActiveSelf(halfBtn.gameObject, halfQty >= 1);
            NGUITools.SetActiveSelf(maxBtn.gameObject, halfQty < maxQty && 2 < maxQty);
        }

        // Filling stops at the first hidden button, so the values of the later buttons are left as
        // they were.
        if (!singleBtn.gameObject.activeSelf)
        {
            return;
        }
        // Sell buttons carry a negative quantity and a positive cost; buy buttons carry a positive
        // quantity and a negated buy cost.
        singleBtn.quantity = isSelling ? -1 : 1;
        singleBtn.cost = isSelling ? resourceType.SellValue(1) : -resourceType.BuyCost(1);

        if (!halfBtn.gameObject.activeSelf)
        {
            return;
        }
        // A half of 1 only comes from a max of 2. In that case this button's quantity and cost are
        // set to the full max amount, and the half action trades this quantity.
        if (halfQty == 1)
        {
            halfBtn.quantity = isSelling ? -maxQty : maxQty;
            halfBtn.cost = isSelling ? resourceType.SellValue(maxQty) : -resourceType.BuyCost(maxQty);
        }
        else
        {
            halfBtn.quantity = isSelling ? -halfQty : halfQty;
            halfBtn.cost = isSelling ? resourceType.SellValue(halfQty) : -resourceType.BuyCost(halfQty);
        }

        if (!maxBtn.gameObject.activeSelf)
        {
            return;
        }
        // Max is reached only when all three buttons are visible.
        maxBtn.quantity = isSelling ? -maxQty : maxQty;
        maxBtn.cost = isSelling ? resourceType.SellValue(maxQty) : -resourceType.BuyCost(maxQty);
    }

    /// <summary>
    /// Called by StarportDialog when the resource view is shown and by the resource change handler.
    /// </summary>
    public void UpdateVisuals()
    {
        if (context == null)
        {
            this.LogD("Context is null");
            return; // <== bail out
        }

        // Each resource gets a buy row and a sell row. Both rows share the cargo capacity and the
        // held amount, and differ in their max and half values and in the isSelling flag.
        UpdateResourceRow(ResourceType.Metals, context.shipCargoSpace, context.shipMetals,
                          context.maxBuyMetals, context.halfBuyMetals,
                          buyMaxMetals, buyHalfMetals, buySingleMetal, false);

        UpdateResourceRow(ResourceType.Metals, context.shipCargoSpace, context.shipMetals,
                          context.maxSellMetals, context.halfSellMetals,
                          sellAllMetals, sellHalfMetals, sellSingleMetal, true);

        
        UpdateResourceRow(ResourceType.Organics, context.shipCargoSpace, context.shipOrganics,
                          context.maxBuyOrganics, context.halfBuyOrganics,
                          buyMaxOrganics, buyHalfOrganics, buySingleOrganic, false);

        UpdateResourceRow(ResourceType.Organics, context.shipCargoSpace, context.shipOrganics,
                          context.maxSellOrganics, context.halfSellOrganics,
                          sellAllOrganics, sellHalfOrganics, sellSingleOrganic, true);

        UpdateResourceRow(ResourceType.Gas, context.shipCargoSpace, context.shipGas,
                          context.maxBuyGas, context.halfBuyGas,
                          buyMaxGas, buyHalfGas, buySingleGas, false);

        UpdateResourceRow(ResourceType.Gas, context.shipCargoSpace, context.shipGas,
                          context.maxSellGas, context.halfSellGas,
                          sellAllGas, sellHalfGas, sellSingleGas, true);

        UpdateResourceRow(ResourceType.Radioactives, context.shipCargoSpace, context.shipRadioactives,
                          context.maxBuyRadioactives, context.halfBuyRadioactives,
                          buyMaxRadioactives, buyHalfRadioactives, buySingleRadioactive, false);

        UpdateResourceRow(ResourceType.Radioactives, context.shipCargoSpace, context.shipRadioactives,
                          context.maxSellRadioactives, context.halfSellRadioactives,
                          sellAllRadioactives, sellHalfRadioactives, sellSingleRadioactive, true);

        UpdateResourceRow(ResourceType.DarkMatter, context.shipCargoSpace, context.shipDarkmatter,
                          context.maxBuyDarkmatter, context.halfBuyDarkmatter,
                          buyMaxDarkmatter, buyHalfDarkmatter, buySingleDarkmatter, false);

        UpdateResourceRow(ResourceType.DarkMatter, context.shipCargoSpace, context.shipDarkmatter,
                          context.maxSellDarkmatter, context.halfSellDarkmatter,
                          sellAllDarkmatter, sellHalfDarkmatter, sellSingleDarkmatter, true);
    }

    void TibProxy_onResourcesChangedEvent(object sender, ResourcesChangedEventArgs e)
    {
        this.LogD("Resource change event");
        // Resource changes on other entities do not affect this ship's rows, and there is no ship
        // to compare before StarportDialog.OnShow assigns the context.
        if (context == null || e.Source != context.ship)
        {
            return;
        }
        UpdateVisuals();
    }

    private void OnEnable()
    {
        // Removing before adding keeps the handler from being registered twice if the component is
        // enabled again.
        TibProxy.Instance.onResourcesChangedEvent -= TibProxy_onResourcesChangedEvent;
        TibProxy.Instance.onResourcesChangedEvent += TibProxy_onResourcesChangedEvent;
    }

    private void OnDisable()
    {
        // Unsubscribes so a disabled view is not redrawn by later resource changes.
        TibProxy.Instance.onResourcesChangedEvent -= TibProxy_onResourcesChangedEvent;
    }
}
