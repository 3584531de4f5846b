using UnityEngine;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library.Client;

/// <summary>
/// Represents clickable buttons in the resource exchange dialog.
/// </summary>
[RequireComponent(typeof(UIWidget))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(SBUIButton))]
public class ResourceExchangeButton : MonoBehaviour {
    /// <summary>
    /// UILabel used to display the resource quantity for this button
    /// </summary>
    public UILabel quantityLabel;

    /// <summary>
    /// UILabel used to display the green cost associated with this button
    /// </summary>
    public UILabel costLabel;

    private int _quantity;
    private int _cost;

    public int quantity {
        get { return _quantity; }
        set { 
            _quantity = value;
            // Quantities are whole numbers, so the ".#" never shows. The sign is always shown: 100
            // gives "+100" and -5 gives "-5". Zero falls into the first section and shows "+0".
            quantityLabel.text = string.Format("{0:+0.#;-0.#}", _quantity);
        }
    }

    public int cost {
        get { return _cost; }
        set { 
            _cost = value; 
            // The sign comes before the dollar sign, so 250 gives "+$250" and -250 gives "-$250".
            costLabel.text = string.Format("{0:+$0.#;-$0.#}", _cost);
        }
    }

    void Awake() {
        quantityLabel.text = string.Empty;
        costLabel.text = string.Empty;
    }
}
