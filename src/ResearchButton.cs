/*
 * A button that spends a ship resource or black dollars on developing the local garrison or
 * planet; its two inspector fields choose which. Each frame, Update refreshes the label with the
 * research units the ship's current stock of the chosen resource is worth, and disables the button
 * when none is held. A click looks up the target again. It then either sends the development
 * request at once or, for black dollars, opens a numeric pad whose accept handler sends the amount
 * entered.
 */
using System;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

[RequireComponent(typeof(Spellbook.Unity.SBUI.SBUIButton))]
public class ResearchButton : MonoBehaviour
{
    public UILabel ruValueLabel;

    public ResearchComponentType componentType;

    public ResearchTargetType targetType;

    private Spellbook.Unity.SBUI.SBUIButton _button;

    /// <summary>
    /// Holds the target between opening the numeric pad and its accept callback; the resource cases
    /// clear it right after sending.
    /// </summary>
    private PlayerCombatEntity _developmentTarget;

    /// <summary>
    /// The last quantity drawn for the chosen resource, so the label and button state change only
    /// when the amount does. Starting at int.MinValue differs from any quantity above it, which
    /// forces a first refresh.
    /// </summary>
    private int _prevQuantity = int.MinValue;

    private void DoResearchDevelopment()
    {
        // The target is looked up fresh on each click; if neither the garrison nor the planet is
        // present, nothing happens.
        _developmentTarget = null;
        switch (targetType)
        {
            case ResearchTargetType.Garrison:
                _developmentTarget = TibProxy.gameState.Local.Garrison;
                break;

            case ResearchTargetType.Planet:
                _developmentTarget = TibProxy.gameState.Local.Planet;
                break;
        }

        if (_developmentTarget == null)
        {
            return;
        }

        switch (componentType)
        {
            case ResearchComponentType.BlackDollars:
                var onOkay = new Action<string, int>(OnKeypadEntryAccept);
                var onCancel = new Action(OnKeypadEntryCancel);
                // Nothing is sent here; the amount goes out only when the pad calls
                // OnKeypadEntryAccept with its integer value.
                DialogManager.ShowDialog<OnScreenNumericPad>(onOkay, onCancel, "{0:#,###0}");
                break;

            case ResearchComponentType.Metals:
                TibProxy.gameState.DoDevelopment(_developmentTarget, ResourceType.Metals);
                _developmentTarget = null;
                break;

            case ResearchComponentType.Organics:
                TibProxy.gameState.DoDevelopment(_developmentTarget, ResourceType.Organics);
                _developmentTarget = null;
                break;

            case ResearchComponentType.Gas:
                TibProxy.gameState.DoDevelopment(_developmentTarget, ResourceType.Gas);
                _developmentTarget = null;
                break;

            case ResearchComponentType.Radioactives:
                TibProxy.gameState.DoDevelopment(_developmentTarget, ResourceType.Radioactives);
                _developmentTarget = null;
                break;

            case ResearchComponentType.Darkmatter:
                TibProxy.gameState.DoDevelopment(_developmentTarget, ResourceType.DarkMatter);
                _developmentTarget = null;
                break;
        }
    }

    private void OnKeypadEntryAccept(string stringVal, int intVal)
    {
        // Uses the target stored when the pad was opened, then drops it.
        TibProxy.gameState.DoDevelopment(_developmentTarget, intVal);
        _developmentTarget = null;
    }

    /// <summary>
    /// Cancel keeps the stored target; the next click looks it up again anyway.
    /// </summary>
    private void OnKeypadEntryCancel()
    {
        // do nothing on cancel.
    }

    /// <summary>
    /// Validation is turned off before the text is written, and the input is then deselected and
    /// disabled so it only displays the value.
    /// </summary>
    private void SetFormattedIntInputValue(UIInput input, string val)
    {
        input.validation = UIInput.Validation.None;
        input.value = val;
        input.isSelected = false;
        input.enabled = false;
    }

    private void SetFormattedIntInputValue(UIInput input, int val, string format)
    {
        input.validation = UIInput.Validation.None;
        // For example, 12345 with format {0:#,###0} gives 12,345.
        input.value = string.Format(format, val);
        input.isSelected = false;
        input.enabled = false;
    }

    private void UpdateState()
    {
        var ship = TibProxy.gameState.MyShip;

        switch (componentType)
        {
            // Black dollars show a fixed 20 RU label and leave the button state untouched.
            case ResearchComponentType.BlackDollars:
                ruValueLabel.text = string.Format("{0} RU", 20);
                break;

            case ResearchComponentType.Metals:
                // Metals stores its quantity without comparing it first, so this case updates the
                // label and state every frame.
                _prevQuantity = ship.Metals;
                if (ship.Metals <= 0)
                {
                    ruValueLabel.text = "0 RU";
                    _button.SetState(Spellbook.Unity.SBUI.SBUIButtonComponent.State.Disabled);
                    return;
                }

                _button.SetState(Spellbook.Unity.SBUI.SBUIButtonComponent.State.Normal);
                ruValueLabel.text = string.Format("{0} RU", ResourceType.Metals.ResearchUnitValue(ship.Metals));
                break;

            case ResearchComponentType.Organics:
                if (_prevQuantity == ship.Organics)
                {
                    return;
                }

                _prevQuantity = ship.Organics;
                // Zero or negative stock shows 0 RU and disables the button.
                if (ship.Organics <= 0)
                {
                    ruValueLabel.text = "0 RU";
                    _button.SetState(Spellbook.Unity.SBUI.SBUIButtonComponent.State.Disabled);
                    return;
                }

                _button.SetState(Spellbook.Unity.SBUI.SBUIButtonComponent.State.Normal);
                ruValueLabel.text = string.Format("{0} RU", ResourceType.Organics.ResearchUnitValue(ship.Organics));
                break;

            case ResearchComponentType.Gas:
                // When the stock is unchanged, the frame is skipped. For example, with Gas at 0
                // the label shows 0 RU and the button is disabled. Once gas rises to 150, the
                // comparison differs, 150 is stored, the button returns to Normal and the label
                // shows the ResearchUnitValue of 150 in RU.
                if (_prevQuantity == ship.Gas)
                {
                    return;
                }

                _prevQuantity = ship.Gas;
                if (ship.Gas <= 0)
                {
                    ruValueLabel.text = "0 RU";
                    _button.SetState(Spellbook.Unity.SBUI.SBUIButtonComponent.State.Disabled);
                    return;
                }

                _button.SetState(Spellbook.Unity.SBUI.SBUIButtonComponent.State.Normal);
                ruValueLabel.text = string.Format("{0} RU", ResourceType.Gas.ResearchUnitValue(ship.Gas));
                break;

            case ResearchComponentType.Radioactives:
                if (_prevQuantity == ship.Radioactives)
                {
                    return;
                }

                _prevQuantity = ship.Radioactives;
                if (ship.Radioactives <= 0)
                {
                    ruValueLabel.text = "0 RU";
                    _button.SetState(Spellbook.Unity.SBUI.SBUIButtonComponent.State.Disabled);
                    return;
                }

                _button.SetState(Spellbook.Unity.SBUI.SBUIButtonComponent.State.Normal);
                ruValueLabel.text = string.Format("{0} RU", ResourceType.Radioactives.ResearchUnitValue(ship.Radioactives));
                break;

            case ResearchComponentType.Darkmatter:
                if (_prevQuantity == ship.DarkMatter)
                {
                    return;
                }

                _prevQuantity = ship.DarkMatter;
                if (ship.DarkMatter <= 0)
                {
                    ruValueLabel.text = "0 RU";
                    _button.SetState(Spellbook.Unity.SBUI.SBUIButtonComponent.State.Disabled);
                    return;
                }

                _button.SetState(Spellbook.Unity.SBUI.SBUIButtonComponent.State.Normal);
                ruValueLabel.text = string.Format("{0} RU", ResourceType.DarkMatter.ResearchUnitValue(ship.DarkMatter));
                break;
        }
    }

    private void Awake()
    {
        // RequireComponent guarantees the SBUIButton is present, and the click is wired to
        // DoResearchDevelopment here, once.
        _button = GetComponent<Spellbook.Unity.SBUI.SBUIButton>();

        ruValueLabel.text = string.Empty;
        EventDelegate.Add(_button.onClick, DoResearchDevelopment);
    }

    private void OnEnable()
    {
        // Re-enabling forces the next Update to redraw even if the stock did not change while the
        // button was hidden.
        _prevQuantity = int.MinValue;
    }

    private void Update()
    {
        if (TibProxy.gameState == null)
        {
            return;
        }

        // There is no refresh while the chosen target does not exist, so the label keeps its last
        // value.
        if (targetType == ResearchTargetType.Garrison && TibProxy.gameState.Local.Garrison == null)
        {
            return;
        }

        if (targetType == ResearchTargetType.Planet && TibProxy.gameState.Local.Planet == null)
        {
            return;
        }

        UpdateState();
    }

    public enum ResearchComponentType
    {
        BlackDollars,
        Metals,
        Organics,
        Gas,
        Radioactives,
        Darkmatter,
    }

    public enum ResearchTargetType
    {
        Garrison,
        Planet,
    }
}
