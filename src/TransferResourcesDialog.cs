/*
 * Lets the player move amounts of five resources from their own ship to a target Ship. For each
 * resource it keeps a pair of counters: the amount still in cargo and the amount queued for
 * transfer. Buttons move one, ten or all units from cargo to the queue. Every frame, Update calls
 * RefreshState, which reconciles each pair against what MyShip currently holds, and then
 * RefreshVisuals, which writes the labels and enables buttons by the cargo left. AcceptRequest
 * sends the queued amounts, and hiding clears the labels, counters and target.
 */
using System;

using TheInfiniteBlack.Library.Entities;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Unity;
using UnityEngine;
using TheInfiniteBlack.Unity.UI;

public class TransferResourcesDialog : DialogBase
{
    #region Public Fields

    public UILabel heading;

    public UILabel metalsCargo;
    public UILabel organicsCargo;
    public UILabel gasCargo;
    public UILabel radioactivesCargo;
    public UILabel darkmatterCargo;

    public SBUIButton metalsSingle;
    public SBUIButton metalsTen;
    public SBUIButton metalsAll;
    public SBUIButton organicsSingle;
    public SBUIButton organicsTen;
    public SBUIButton organicsAll;
    public SBUIButton gasSingle;
    public SBUIButton gasTen;
    public SBUIButton gasAll;
    public SBUIButton radioactivesSingle;
    public SBUIButton radioactivesTen;
    public SBUIButton radioactivesAll;
    public SBUIButton darkmatterSingle;
    public SBUIButton darkmatterTen;
    public SBUIButton darkmatterAll;

    public UILabel metalsToTransfer;
    public UILabel organicsToTransfer;
    public UILabel gasToTransfer;
    public UILabel radioactivesToTransfer;
    public UILabel darkmatterToTransfer;

    #endregion

    #region Private Fields

    /// <summary>
    /// The ship that receives the resources. It is set through the target property, which also
    /// updates the heading.
    /// </summary>
    private Ship _target;

    /// <summary>
    /// Amounts not yet queued. RefreshState keeps each cargo value plus its transfer value equal to
    /// the ship's current amount of that resource.
    /// </summary>
    private int _cargoMetals;
    private int _cargoOrganics;
    private int _cargoGas;
    private int _cargoRadioactives;
    private int _cargoDarkmatter;

    /// <summary>
    /// Queued amounts passed to DoResourcesTransfer when the request is accepted.
    /// </summary>
    private int _transferMetals;
    private int _transferOrganics;
    private int _transferGas;
    private int _transferRadioactives;
    private int _transferDarkmatter;

    #endregion

    #region Properties

    public Ship target 
    { 
        get { return _target; } 
        // The heading changes only for a non-null ship. Setting null in ResetState leaves the old
        // heading text in place.
        set 
        {
            _target = value;
            if (_target != null)
            {
                heading.text = string.Format("TRANSFER RESOURCES TO {0}", _target.Title);
            }
        } 
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Needs exactly one argument, the target Ship. Any other count throws ArgumentException.
    /// </summary>
    protected override bool ProcessArgs(object[] args)
    {
        if (args.Length != 1)
        {
            throw new ArgumentException("Expected args length is 1.");
        }

        target = (Ship)args[0];

        return true;
    }

    #endregion Protected Methods

    #region Public Utility

    /// <summary>
    /// Nothing here checks bounds. This method relies on RefreshVisuals disabling the single button
    /// when cargo is 0.
    /// </summary>
    public void MoveSingleMetal()
    {
        _cargoMetals--;
        _transferMetals++;
        RefreshVisuals();
    }

    public void MoveTenMetals()
    {
        // Moves units only when at least ten remain. With 7 in cargo nothing changes, which
        // matches the Ten button being disabled below 10.
        if (_cargoMetals >= 10)
        {
            _cargoMetals = _cargoMetals - 10;
            _transferMetals = _transferMetals + 10;
        }
        RefreshVisuals();
    }

    public void MoveAllMetals()
    {
        // Takes the ship's full amount rather than adding cargo to transfer. With a consistent
        // pair the result is the same: ship 30, cargo 12, transfer 18 becomes transfer 30, cargo
        // 0.
        _transferMetals = TibProxy.gameState.MyShip.Metals;
        _cargoMetals = 0;
        RefreshVisuals();
    }

    /// <summary>
    /// Organics, gas, radioactives and dark matter use the same one, ten and all pattern as metals,
    /// each on its own counter pair.
    /// </summary>
    public void MoveSingleOrganic()
    {
        _cargoOrganics--;
        _transferOrganics++;
        RefreshVisuals();
    }

    public void MoveTenOrganics()
    {
        if (_cargoOrganics >= 10)
        {
            _cargoOrganics = _cargoOrganics - 10;
            _transferOrganics = _transferOrganics + 10;
        }
        RefreshVisuals();
    }

    public void MoveAllOrganics()
    {
        _transferOrganics = TibProxy.gameState.MyShip.Organics;
        _cargoOrganics = 0;
        RefreshVisuals();
    }

    public void MoveSingleGas()
    {
        _cargoGas--;
        _transferGas++;
        RefreshVisuals();
    }

    public void MoveTenGas()
    {
        if (_cargoGas >= 10)
        {
            _cargoGas = _cargoGas - 10;
            _transferGas = _transferGas + 10;
        }
        RefreshVisuals();
    }

    public void MoveAllGas()
    {
        _transferGas = TibProxy.gameState.MyShip.Gas;
        _cargoGas = 0;
        RefreshVisuals();
    }

    public void MoveSingleRadioactive()
    {
        _cargoRadioactives--;
        _transferRadioactives++;
        RefreshVisuals();
    }

    public void MoveTenRadioactives()
    {
        if (_cargoRadioactives >= 10)
        {
            _cargoRadioactives = _cargoRadioactives - 10;
            _transferRadioactives = _transferRadioactives + 10;
        }
        RefreshVisuals();
    }

    public void MoveAllRadioactives()
    {
        _transferRadioactives = TibProxy.gameState.MyShip.Radioactives;
        _cargoRadioactives = 0;
        RefreshVisuals();
    }

    public void MoveSingleDarkmatter()
    {
        _cargoDarkmatter--;
        _transferDarkmatter++;
        RefreshVisuals();
    }

    public void MoveTenDarkmatter()
    {
        if (_cargoDarkmatter >= 10)
        {
            _cargoDarkmatter -= 10;
            _transferDarkmatter += 10;
        }
        RefreshVisuals();
    }

    public void MoveAllDarkmatter()
    {
        _transferDarkmatter = TibProxy.gameState.MyShip.DarkMatter;
        _cargoDarkmatter = 0;
        RefreshVisuals();
    }

    public void AcceptRequest()
    {
        // The amounts are passed in the order organics, gas, metals, radioactives, dark matter,
        // which differs from the field order. This order must match the parameters of
        // DoResourcesTransfer.
        TibProxy.gameState.DoResourcesTransfer(_target, _transferOrganics, _transferGas, _transferMetals, _transferRadioactives, _transferDarkmatter);
        Hide();
    }

    public void ClearRequest()
    {
        // With every queued amount at zero, RefreshState sets each cargo value back to the ship's
        // full amount.
        _transferMetals = 0;
        _transferOrganics = 0;
        _transferGas = 0;
        _transferRadioactives = 0;
        _transferDarkmatter = 0;
        RefreshState();
        RefreshVisuals();
    }

    public void CancelnRequest()
    {
        // Closing is enough to discard the request, because OnHide resets all counters.
        Hide();
    }

    #endregion

    #region Private Utility

    protected void RefreshVisuals()
    {
        metalsCargo.text = string.Format("{0}", _cargoMetals);
        organicsCargo.text = string.Format("{0}", _cargoOrganics);
        gasCargo.text = string.Format("{0}", _cargoGas);
        radioactivesCargo.text = string.Format("{0}", _cargoRadioactives);
        darkmatterCargo.text = string.Format("{0}", _cargoDarkmatter);

        metalsToTransfer.text = string.Format("{0}", _transferMetals);
        organicsToTransfer.text = string.Format("{0}", _transferOrganics);
        gasToTransfer.text = string.Format("{0}", _transferGas);
        radioactivesToTransfer.text = string.Format("{0}", _transferRadioactives);
        darkmatterToTransfer.text = string.Format("{0}", _transferDarkmatter);

        // Single and All need at least one unit in cargo, and Ten needs at least ten. For example,
        // cargo 4 enables Single and All but not Ten.
        metalsSingle.isEnabled = metalsAll.isEnabled = _cargoMetals > 0;
        metalsTen.isEnabled = _cargoMetals >= 10;

        organicsSingle.isEnabled = organicsAll.isEnabled = _cargoOrganics > 0;
        organicsTen.isEnabled = _cargoOrganics >= 10;

        gasSingle.isEnabled = gasAll.isEnabled = _cargoGas > 0;
        gasTen.isEnabled = _cargoGas >= 10;

        radioactivesSingle.isEnabled = radioactivesAll.isEnabled = _cargoRadioactives > 0;
        radioactivesTen.isEnabled = _cargoRadioactives >= 10;

        darkmatterSingle.isEnabled = darkmatterAll.isEnabled = _cargoDarkmatter > 0;
        darkmatterTen.isEnabled = _cargoDarkmatter >= 10;
    }

    /// <summary>
    /// Blanks every label and disables every button, so the hidden dialog keeps no stale numbers.
    /// </summary>
    protected void ResetVisuals()
    {
        metalsCargo.text = string.Empty;
        organicsCargo.text = string.Empty;
        gasCargo.text = string.Empty;
        radioactivesCargo.text = string.Empty;
        darkmatterCargo.text = string.Empty;

        metalsToTransfer.text =  string.Empty;
        organicsToTransfer.text = string.Empty;
        gasToTransfer.text = string.Empty;
        radioactivesToTransfer.text = string.Empty;
        darkmatterToTransfer.text = string.Empty;

        metalsSingle.isEnabled = false;
        metalsTen.isEnabled = false;
        metalsAll.isEnabled = false;

        organicsSingle.isEnabled = false;
        organicsTen.isEnabled = false;
        organicsAll.isEnabled = false;

        gasSingle.isEnabled = false;
        gasTen.isEnabled = false;
        gasAll.isEnabled = false;

        radioactivesSingle.isEnabled = false;
        radioactivesTen.isEnabled = false;
        radioactivesAll.isEnabled = false;

        darkmatterSingle.isEnabled = false;
        darkmatterTen.isEnabled = false;
        darkmatterAll.isEnabled = false;
    }

    protected void ResetState()
    {
        // Assigning through the property with null leaves the heading unchanged.
        target = null;

        _transferMetals = 0;
        _transferOrganics = 0;
        _transferGas = 0;
        _transferRadioactives = 0;
        _transferDarkmatter = 0;

        _cargoMetals = 0;
        _cargoOrganics = 0;
        _cargoGas = 0;
        _cargoRadioactives = 0;
        _cargoDarkmatter = 0;
    }

    /// <summary>
    /// Does nothing when cargo plus transfer already equals the total. Otherwise it keeps the
    /// queued amount if it still fits and recomputes cargo, or it caps transfer at the total and
    /// empties cargo. For example, total 50 with 0 and 0 becomes cargo 50. Total falling to 20 with
    /// transfer 30 becomes transfer 20, cargo 0. Total rising to 60 with transfer 10 becomes cargo
    /// 50.
    /// </summary>
    private void ClampResources(ref int cargo, ref int transfer, int total)
    {
        if (cargo + transfer != total)
        {
            if (transfer <= total)
            {
                cargo = total - transfer;
            }
            else
            {
                cargo = 0;
                transfer = total;
            }
        }
    }

    /// <summary>
    /// Reads MyShip on every call and runs each frame, so the counters follow cargo changes while
    /// the dialog is open. It needs gameState and MyShip to be non-null.
    /// </summary>
    protected void RefreshState()
    {
        ClampResources(ref _cargoMetals, ref _transferMetals, TibProxy.gameState.MyShip.Metals);
        ClampResources(ref _cargoOrganics, ref _transferOrganics, TibProxy.gameState.MyShip.Organics);
        ClampResources(ref _cargoGas, ref _transferGas, TibProxy.gameState.MyShip.Gas);
        ClampResources(ref _cargoRadioactives, ref _transferRadioactives, TibProxy.gameState.MyShip.Radioactives);
        ClampResources(ref _cargoDarkmatter, ref _transferDarkmatter, TibProxy.gameState.MyShip.DarkMatter);
    }

    #endregion

    protected override void OnShow()
    {
        base.OnShow();

        // Queued amounts start at zero, so the RefreshState that follows fills each cargo counter
        // with the ship's full amount.
        _transferMetals = 0;
        _transferOrganics = 0;
        _transferGas = 0;
        _transferRadioactives = 0;
        _transferDarkmatter = 0;

        RefreshState();
        RefreshVisuals();
    }

    protected override void OnHide()
    {
        // Clears the labels and buttons, then the counters and target, so the next OnShow starts
        // from zero.
        ResetVisuals();
        ResetState();
    }

    #region Data Events

    private void Update()
    {
        // Runs every frame while the component is active, keeping the counters and labels in step
        // with the ship.
        RefreshState();
        RefreshVisuals();
    }

    #endregion

    protected override void OnRegisterEventHandlers() { }
    protected override void OnUnRegisterEventHandlers() { }
}
