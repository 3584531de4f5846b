/*
 * Fills a ship creation stats card with one ship class's name, evasion bonus, move time, base
 * equipment points and class specials. Evasion and speed get the positive or negative colour
 * according to their sign. The Command and Invalid classes blank the card through ResetVisuals.
 */
using TheInfiniteBlack.Library.Entities;

/// <summary>
///  Controls the stats card in the ship creation view
/// </summary>
public class ShipFactoryShipStatsCard : UnityEngine.MonoBehaviour {
    public UILabel shipClassLabel;
    public UILabel shipEvasionLabel;
    public UILabel shipSpeedLabel;
    public UILabel shipEquipPointsLabel;
    public UILabel shipClassSpecialsLabel;
    public UnityEngine.Color shipStatsPositiveValue;
    public UnityEngine.Color shipStatsNegativeValue;

    private ShipClass _prevShipClass = ShipClass.Invalid;

    /// <summary>
    /// Updates the card UI with the data for the given ship class
    /// </summary>
    /// <param name="shipClass">the ship class to get data from</param>
    public void UpdateVisuals(ShipClass shipClass) {
        // These two classes are shown as an empty card.
        if (shipClass == ShipClass.Command || shipClass == ShipClass.Invalid) {
            ResetVisuals();
            return;
        }

        if (_prevShipClass == shipClass) {
            return;
        }

        // shipClassLabel is optional; the other labels are used without checks.
        if (shipClassLabel) {
            shipClassLabel.text = shipClass.Name();
        }

        // The format has positive, negative and zero sections: a bonus of 5 shows "+5 Evasion", -3
        // shows "-3 Evasion", and 0 shows "+0 Evasion".
        shipEvasionLabel.text = string.Format("{0:+###;-###;+0} Evasion", shipClass.EvasionBonus());
        shipEvasionLabel.color = (shipClass.EvasionBonus() >= 0.0f) ? shipStatsPositiveValue : shipStatsNegativeValue;

        // Move time is 8000 plus the class penalty in milliseconds, shown in seconds: a penalty of
        // 500 gives "8.5s Move Speed", and a penalty of 0 gives "8s Move Speed".
        shipSpeedLabel.text = string.Format("{0:0.#;-0.#;0}s Move Speed", ((8000.0f + shipClass.MoveSpeedPenalty()) / 1000.0f));
        // A positive penalty is a slower move, shown in the negative colour.
        shipSpeedLabel.color = (shipClass.MoveSpeedPenalty() <= 0.0f) ? shipStatsPositiveValue : shipStatsNegativeValue;

        shipEquipPointsLabel.text = string.Format("{0} Equipment Points", shipClass.BaseEquipPoints());

        // Classes not listed here get no specials text.
        switch (shipClass) {
            case ShipClass.Commodore : 
                shipClassSpecialsLabel.text = string.Format("{0}\n{1}", "Fleet Leadership", "Ultimate Deflector");
                break;
            case ShipClass.Stalker :
                shipClassSpecialsLabel.text = "+5 Splash Chance";
                break;
            case ShipClass.Phantom :
                shipClassSpecialsLabel.text = "Stealth Engine";
                break;
            case ShipClass.Vega :
                shipClassSpecialsLabel.text = string.Format("{0}\n{1}", "+8 Stun Chance", "+1s Stun Duration");
                break;
            default :
                shipClassSpecialsLabel.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// Resets the ship card UI
    /// </summary>
    public void ResetVisuals() {
        // Clears the card; UpdateVisuals also calls this for Command and Invalid.
        if (shipClassLabel) {
            shipClassLabel.text = string.Empty;
        }

        _prevShipClass = ShipClass.Invalid;

        shipEvasionLabel.text = string.Empty;
        shipSpeedLabel.text = string.Empty;
        shipEquipPointsLabel.text = string.Empty;
        shipClassSpecialsLabel.text = string.Empty;
    }
}
