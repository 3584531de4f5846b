/*
 * Lets the player split each of five cargo resources between what stays aboard and what is to be
 * jettisoned, then sends the jettison amounts to the game state. Each resource has a cargo count
 * and a jettison count whose sum is kept equal to the ship's current amount. The Move methods
 * shift units between the two counts. Every frame, Update runs RefreshState, which clamps each
 * pair to the ship's amount, then RefreshVisuals, which rewrites the labels and sets which buttons
 * are enabled. Showing the dialog zeroes the jettison counts; hiding it blanks the labels and
 * zeroes both counts.
 */
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class JettisonResourcesDialog : DialogBase
{
    public UILabel metalsCargo;
    public UILabel organicsCargo;
    public UILabel gasCargo;
    public UILabel radioactivesCargo;
    public UILabel darkmatterCargo;

    public Spellbook.Unity.SBUI.SBUIButton metalsSingle;
    public Spellbook.Unity.SBUI.SBUIButton metalsHalf;
    public Spellbook.Unity.SBUI.SBUIButton metalsAll;

    public Spellbook.Unity.SBUI.SBUIButton organicsSingle;
    public Spellbook.Unity.SBUI.SBUIButton organicsHalf;
    public Spellbook.Unity.SBUI.SBUIButton organicsAll;

    public Spellbook.Unity.SBUI.SBUIButton gasSingle;
    public Spellbook.Unity.SBUI.SBUIButton gasHalf;
    public Spellbook.Unity.SBUI.SBUIButton gasAll;

    public Spellbook.Unity.SBUI.SBUIButton radioactivesSingle;
    public Spellbook.Unity.SBUI.SBUIButton radioactivesHalf;
    public Spellbook.Unity.SBUI.SBUIButton radioactivesAll;

    public Spellbook.Unity.SBUI.SBUIButton darkmatterSingle;
    public Spellbook.Unity.SBUI.SBUIButton darkmatterHalf;
    public Spellbook.Unity.SBUI.SBUIButton darkmatterAll;


    public UILabel metalsToJettison;
    public UILabel organicsToJettison;
    public UILabel gasToJettison;
    public UILabel radioactivesToJettison;
    public UILabel darkmatterToJettison;

    
    /// <summary>
    /// Amounts still kept aboard, per resource. ClampResources fills them from the ship's amounts
    /// and the Move methods lower them.
    /// </summary>
    private int _cargoMetals;
    private int _cargoOrganics;
    private int _cargoGas;
    private int _cargoRadioactives;
    private int _cargoDarkmatter;

    /// <summary>
    /// Amounts chosen for jettison. Once RefreshState has run, cargo plus jettison equals the
    /// ship's amount for each resource.
    /// </summary>
    private int _jettisonMetals;
    private int _jettisonOrganics;
    private int _jettisonGas;
    private int _jettisonRadioactives;
    private int _jettisonDarkmatter;

    /// <summary>
    /// There is no lower bound check here. RefreshVisuals disables the Single and All buttons once
    /// cargo reaches zero, so the buttons stop calling this at zero.
    /// </summary>
    public void MoveSingleMetal()
    {
        _cargoMetals--;
        _jettisonMetals++;

        RefreshVisuals();
    }

    public void MoveHalfMetals()
    {
        // Float division followed by the int cast rounds down. With 7 in cargo, half is 3, leaving
        // 4 aboard and adding 3 to jettison. With 1 in cargo, half is 0, which is why
        // RefreshVisuals enables Half only above 1.
        int half = (int)(_cargoMetals / 2f);
        if(half <= _cargoMetals)
        {
            _cargoMetals -= half;
            _jettisonMetals += half;
        }

        RefreshVisuals();
    }
    
    public void MoveAllMetals()
    {
        // This takes the ship's full amount rather than adding cargo to jettison. While cargo plus
        // jettison equals the ship's amount, the two give the same result.
        _jettisonMetals = TibProxy.gameState.MyShip.Metals;
        _cargoMetals = 0;

        RefreshVisuals();
    }

    /// <summary>
    /// Organics, gas, radioactives and dark matter repeat the metals pattern of Single, Half and
    /// All with their own fields and ship amounts.
    /// </summary>
    public void MoveSingleOrganic()
    {
        _cargoOrganics--;
        _jettisonOrganics++;

        RefreshVisuals();
    }

    public void MoveHalfOrganics()
    {
        int half = (int)(_cargoOrganics / 2f);
        if(half <= _cargoOrganics)
        {
            _cargoOrganics -= half;
            _jettisonOrganics += half;
        }

        RefreshVisuals();
    }

    public void MoveAllOrganics()
    {
        _jettisonOrganics = TibProxy.gameState.MyShip.Organics;
        _cargoOrganics = 0;

        RefreshVisuals();
    }

    public void MoveSingleGas()
    {
        _cargoGas--;
        _jettisonGas++;

        RefreshVisuals();
    }

    public void MoveHalfGas()
    {
        int half = (int)(_cargoGas / 2f);
        if(half <= _cargoGas)
        {
            _cargoGas -= half;
            _jettisonGas += half;
        }

        RefreshVisuals();
    }

    public void MoveAllGas()
    {
        _jettisonGas = TibProxy.gameState.MyShip.Gas;
        _cargoGas = 0;

        RefreshVisuals();
    }

    public void MoveSingleRadioactive()
    {
        _cargoRadioactives--;
        _jettisonRadioactives++;

        RefreshVisuals();
    }

    public void MoveHalfRadioactives()
    {
        int half = (int)(_cargoRadioactives / 2f);
        if(half <= _cargoRadioactives)
        {
            _cargoRadioactives -= half;
            _jettisonRadioactives += half;
        }

        RefreshVisuals();
    }

    public void MoveAllRadioactives()
    {
        _jettisonRadioactives = TibProxy.gameState.MyShip.Radioactives;
        _cargoRadioactives = 0;

        RefreshVisuals();
    }

    public void MoveSingleDarkmatter()
    {
        _cargoDarkmatter--;
        _jettisonDarkmatter++;

        RefreshVisuals();
    }

    public void MoveHalfDarkmatter()
    {
        int half = (int)(_cargoDarkmatter/ 2f);
        if(half <= _cargoDarkmatter)
        {
            _cargoDarkmatter -= half;
            _jettisonDarkmatter += half;
        }

        RefreshVisuals();
    }

    public void MoveAllDarkmatter()
    {
        _jettisonDarkmatter = TibProxy.gameState.MyShip.DarkMatter;
        _cargoDarkmatter = 0;

        RefreshVisuals();
    }

    /// <summary>
    /// The arguments go in the order organics, gas, metals, radioactives, dark matter, which is not
    /// the field order; keep this order when editing the call. Hide is called straight after the
    /// request.
    /// </summary>
    public void AcceptJettisonRequest()
    {
        TibProxy.gameState.DoResourcesJettison(_jettisonOrganics, _jettisonGas, _jettisonMetals, _jettisonRadioactives, _jettisonDarkmatter);
        Hide();
    }

    /// <summary>
    /// Zeroes both counts for every resource. On the next Update, ClampResources sees 0 + 0 differ
    /// from the ship's amount and sets cargo to the full amount, so every unit returns to cargo.
    /// </summary>
    public void ClearJettisonRequest()
    {
        ResetState();
    }

    /// <summary>
    /// Nothing is sent to the game state; only Hide is called.
    /// </summary>
    public void CancelJettisonRequest()
    {
        Hide();
    }

    /// <summary>
    /// Rewrites all ten labels from the counts, then enables each resource's buttons from its cargo
    /// count. Single and All need at least 1 in cargo; Half needs at least 2.
    /// </summary>
    protected void RefreshVisuals()
    {
        metalsCargo.text = string.Format("{0}", _cargoMetals);
        organicsCargo.text = string.Format("{0}", _cargoOrganics);
        gasCargo.text = string.Format("{0}", _cargoGas);
        radioactivesCargo.text = string.Format("{0}", _cargoRadioactives);
        darkmatterCargo.text = string.Format("{0}", _cargoDarkmatter);

        metalsToJettison.text = string.Format("{0}", _jettisonMetals);
        organicsToJettison.text = string.Format("{0}", _jettisonOrganics);
        gasToJettison.text = string.Format("{0}", _jettisonGas);
        radioactivesToJettison.text = string.Format("{0}", _jettisonRadioactives);
        darkmatterToJettison.text = string.Format("{0}", _jettisonDarkmatter);

        bool hasMetalCargo = _cargoMetals > 0;
        metalsAll.isEnabled = metalsSingle.isEnabled = hasMetalCargo;
        metalsHalf.isEnabled = _cargoMetals > 1;

        bool hasOrganicsCargo = _cargoOrganics > 0;
        organicsAll.isEnabled = organicsSingle.isEnabled = organicsHalf.isEnabled = hasOrganicsCargo;
        organicsHalf.isEnabled = _cargoOrganics > 1;

        bool hasGasCargo = _cargoGas > 0;
        gasAll.isEnabled = gasSingle.isEnabled = hasGasCargo;
        gasHalf.isEnabled = _cargoGas > 1;

        bool hasRadioactiveCargo = _cargoRadioactives > 0;
        radioactivesAll.isEnabled = radioactivesSingle.isEnabled = hasRadioactiveCargo;
        radioactivesHalf.isEnabled = _cargoRadioactives > 1;

        bool hasDarkmatterCargo = _cargoDarkmatter > 0;
        darkmatterAll.isEnabled = darkmatterSingle.isEnabled = hasDarkmatterCargo;
        darkmatterHalf.isEnabled = _cargoDarkmatter > 1;
    }

    /// <summary>
    /// Reconciles every cargo and jettison pair with the ship's current amounts, so cargo gained or
    /// lost while the dialog is open shows on the next frame.
    /// </summary>
    protected void RefreshState()
    {
        ClampResources(ref _cargoMetals, ref _jettisonMetals, TibProxy.gameState.MyShip.Metals);
        ClampResources(ref _cargoOrganics, ref _jettisonOrganics, TibProxy.gameState.MyShip.Organics);
        ClampResources(ref _cargoGas, ref _jettisonGas, TibProxy.gameState.MyShip.Gas);
        ClampResources(ref _cargoRadioactives, ref _jettisonRadioactives, TibProxy.gameState.MyShip.Radioactives);
        ClampResources(ref _cargoDarkmatter, ref _jettisonDarkmatter, TibProxy.gameState.MyShip.DarkMatter);
    }

    /// <summary>
    /// Blanks every label and disables all fifteen buttons, so the hidden dialog keeps no numbers
    /// from the last showing.
    /// </summary>
    protected void ResetVisuals()
    {
        metalsCargo.text = string.Empty;
        organicsCargo.text = string.Empty;
        gasCargo.text = string.Empty;
        radioactivesCargo.text = string.Empty;
        darkmatterCargo.text = string.Empty;

        metalsToJettison.text = string.Empty;
        organicsToJettison.text = string.Empty;
        gasToJettison.text = string.Empty;
        radioactivesToJettison.text = string.Empty;
        darkmatterToJettison.text = string.Empty;

        metalsSingle.isEnabled = false;
        metalsHalf.isEnabled = false;
        metalsAll.isEnabled = false;

        organicsSingle.isEnabled = false;
        organicsHalf.isEnabled = false;
        organicsAll.isEnabled = false;

        gasSingle.isEnabled = false;
        gasHalf.isEnabled = false;
        gasAll.isEnabled = false;

        radioactivesSingle.isEnabled = false;
        radioactivesHalf.isEnabled = false;
        radioactivesAll.isEnabled = false;

        darkmatterSingle.isEnabled = false;
        darkmatterHalf.isEnabled = false;
        darkmatterAll.isEnabled = false;
    }

    /// <summary>
    /// Zeroes all ten counts; RefreshState rebuilds cargo from the ship's amounts on its next run.
    /// </summary>
    protected void ResetState()
    {
        _jettisonMetals = 0;
        _jettisonOrganics = 0;
        _jettisonGas = 0;
        _jettisonRadioactives = 0;
        _jettisonDarkmatter = 0;

        _cargoMetals = 0;
        _cargoOrganics = 0;
        _cargoGas = 0;
        _cargoRadioactives = 0;
        _cargoDarkmatter = 0;
    }

    /// <summary>
    /// Keeps cargo + transfer equal to total, keeping the transfer amount where it fits. With total
    /// 30: cargo 25 and transfer 5 are left as they are; cargo 0 and transfer 10 become cargo 20;
    /// cargo 0 and transfer 40 become cargo 0 and transfer 30.
    /// </summary>
    private void ClampResources(ref int cargo, ref int transfer, int total)
    {
        if(cargo + transfer == total)
        {
            return;
        }else if(transfer <= total )
        {
            cargo = total - transfer;
        }
        else
        {
            cargo = 0;
            transfer = total;
        }
    }

    /// <summary>
    /// Starts with nothing marked for jettison. RefreshState then fills cargo with the ship's full
    /// amounts before the first draw.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        _jettisonMetals = 0;
        _jettisonOrganics = 0;
        _jettisonGas = 0;
        _jettisonRadioactives = 0;
        _jettisonDarkmatter = 0;

        RefreshState();
        RefreshVisuals();
    }

    /// <summary>
    /// Runs each frame, so the counts follow changes to the ship's cargo and the button states
    /// follow the counts.
    /// </summary>
    private void Update()
    {
        RefreshState();
        RefreshVisuals();
    }

    /// <summary>
    /// Clears the labels and the choices, so the next showing begins from the ship's amounts with
    /// nothing to jettison.
    /// </summary>
    protected override void OnHide()
    {
        ResetVisuals();
        ResetState();
    }

    protected override void OnRegisterEventHandlers()
    {
    }

    protected override void OnUnRegisterEventHandlers()
    {
    }
}
