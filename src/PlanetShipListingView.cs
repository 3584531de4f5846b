/*
 * Fills a scrollable grid with one selectable card per ship class, each cloned from a single
 * prefab, and writes whichever card is switched on into the shared PlanetDialogContext. Awake
 * creates all 19 cards in a fixed order and stores each at the _cards slot of the same number.
 * SetSelectedCard updates the selected class, the dialog subtitle and the profile picture, and is
 * reached either from a card's onChange handler or from Show. Show indexes _cards by the integer
 * value of the player's current ship class, so each card's slot must equal its class's numeric
 * value.
 */
using Newtonsoft.Json;
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;
using TheInfiniteBlack.Library.Entities;

public class PlanetShipListingView : MonoBehaviour {
    public string resourcePath = "profile";
    /// <summary>
    /// Prefab cloned once per ship class by CreateShipCards; it must carry a ShipFactoryShipCard
    /// component.
    /// </summary>
    public ShipFactoryShipCard prefShipCard;
    /// <summary>
    /// Displays the picture of whichever class SetSelectedCard last chose.
    /// </summary>
    public ShipProfileTexture shipProfile;
    public UIScrollView cardScrollView;
    public UIGrid cardGrid;
    public PlanetDialogContext dialogContext { get; set; }

    /// <summary>
    /// Nineteen cards, with slot i holding the card built i-th in CreateShipCards.
    /// </summary>
    private ShipFactoryShipCard[] _cards;

    void Awake() {
        CreateShipCards();
    }

    /// <summary>
    /// Selects the player's current ship on opening. Assigning true to a toggle that is already on
    /// changes nothing and raises no onChange, so that case calls SetSelectedCard directly.
    /// Otherwise, turning the toggle on fires its handler, which does the same.
    /// </summary>
    public void Show() {
        gameObject.SetActive(true);

        // The cast maps, for example, the class numbered 5 to _cards[5], the sixth card created.
        int myShipClass = (int)TibProxy.gameState.MyShip.Class;
        if (_cards[myShipClass].toggle.value) {
            SetSelectedCard(_cards[myShipClass]);
        }
        else {
            _cards[myShipClass].toggle.value = true;
        }
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Writes the class and its display name into the shared context, which the factory view reads
    /// each frame, and loads the class's profile image.
    /// </summary>
    private void SetSelectedCard(ShipFactoryShipCard card) {
        dialogContext.selectedShipClass = card.shipClass;
        dialogContext.dialogSubtitleText = card.shipClass.Name();
        shipProfile.Show(dialogContext.selectedShipClass);
    }

    /// <summary>
    /// Each card is parented under cardGrid, given its class (whose setter also sets the icon and
    /// title), and subscribed to its toggle's onChange. Each handler closes over its own local card
    /// variable, so it always selects the card that fired. onChange also fires when a toggle turns
    /// off, which is why each handler checks value before selecting.
    /// </summary>
    private void CreateShipCards() {
        // card 0
        var card0 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        // Order matters: this first card lands in _cards[0], so AXON must be class 0 for Show to
        // find it.
        card0.shipClass = ShipClass.AXON;
        EventDelegate.Add(card0.toggle.onChange, () => {
            if (card0.toggle.value) {
                SetSelectedCard(card0);
            }
        });
        // card 1
        var card1 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card1.shipClass = ShipClass.NEBULA;
        EventDelegate.Add(card1.toggle.onChange, () => {
            if (card1.toggle.value) {
                SetSelectedCard(card1);
            }
        });
        // card 2
        var card2 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card2.shipClass = ShipClass.VEIL;
        EventDelegate.Add(card2.toggle.onChange, () => {
            if (card2.toggle.value) {
                SetSelectedCard(card2);
            }
        });
        // card 3
        var card3 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card3.shipClass = ShipClass.INDEPENDENCE;
        EventDelegate.Add(card3.toggle.onChange, () => {
            if (card3.toggle.value) {
                SetSelectedCard(card3);
            }
        });
        // card 4
        var card4 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card4.shipClass = ShipClass.QUBIT;
        EventDelegate.Add(card4.toggle.onChange, () => {
            if (card4.toggle.value) {
                SetSelectedCard(card4);
            }
        });
        // card 5
        var card5 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card5.shipClass = ShipClass.HAULER;
        EventDelegate.Add(card5.toggle.onChange, () => {
            if (card5.toggle.value) {
                SetSelectedCard(card5);
            }
        });
        // card 6
        var card6 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card6.shipClass = ShipClass.INTERCEPTOR;
        EventDelegate.Add(card6.toggle.onChange, () => {
            if (card6.toggle.value) {
                SetSelectedCard(card6);
            }
        });
        // card 7
        var card7 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card7.shipClass = ShipClass.CARRIER;
        EventDelegate.Add(card7.toggle.onChange, () => {
            if (card7.toggle.value) {
                SetSelectedCard(card7);
            }
        });
        // card 8
        var card8 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card8.shipClass = ShipClass.RECON;
        EventDelegate.Add(card8.toggle.onChange, () => {
            if (card8.toggle.value) {
                SetSelectedCard(card8);
            }
        });
        // card 9
        var card9 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card9.shipClass = ShipClass.CUTTER;
        EventDelegate.Add(card9.toggle.onChange, () =>
        {
            if (card9.toggle.value)
            {
                SetSelectedCard(card9);
            }
        });
        // card 10
        var card10 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card10.shipClass = ShipClass.LIBERTY;
        EventDelegate.Add(card10.toggle.onChange, () => {
            if (card10.toggle.value) {
                SetSelectedCard(card10);
            }
        });
        // card 11
       var card11 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card11.shipClass = ShipClass.ZEALOT;
        EventDelegate.Add(card11.toggle.onChange, () => {
            if (card11.toggle.value) {
                SetSelectedCard(card11);
            }
        });
        // card 12
        var card12 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card12.shipClass = ShipClass.RAZOR;
        EventDelegate.Add(card12.toggle.onChange, () => {
            if (card12.toggle.value) {
                SetSelectedCard(card12);
            }
        });
        // card 13
        var card13 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card13.shipClass = ShipClass.INSIGHT;
        EventDelegate.Add(card13.toggle.onChange, () => {
            if (card13.toggle.value) {
                SetSelectedCard(card13);
            }
        });
        // card 14
        var card14 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card14.shipClass = ShipClass.PINNACLE;
        EventDelegate.Add(card14.toggle.onChange, () => {
            if (card14.toggle.value) {
                SetSelectedCard(card14);
            }
        });
        // card 15
        var card15 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card15.shipClass = ShipClass.APEX;
        EventDelegate.Add(card15.toggle.onChange, () => {
            if (card15.toggle.value) {
                SetSelectedCard(card15);
            }
        });
        // card 16
        var card16 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card16.shipClass = ShipClass.SOVEREIGNTY;
        EventDelegate.Add(card16.toggle.onChange, () => {
            if (card16.toggle.value) {
                SetSelectedCard(card16);
            }
        });
        // card 17
        var card17 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card17.shipClass = ShipClass.NEMESIS;
        EventDelegate.Add(card17.toggle.onChange, () => {
            if (card17.toggle.value) {
                SetSelectedCard(card17);
            }
        });
        // card 18
        var card18 = NGUITools.AddChild(cardGrid.gameObject, this.prefShipCard.gameObject).GetComponent<ShipFactoryShipCard>();
        card18.shipClass = ShipClass.TYRANT;
        EventDelegate.Add(card18.toggle.onChange, () => {
            if (card18.toggle.value) {
                SetSelectedCard(card18);
            }
        });
        // The length matches the 19 cards above, and PlanetTerraformingView scans the same 19
        // class numbers.
        _cards = new ShipFactoryShipCard[19];
        _cards[0] = card0;
        _cards[1] = card1;
        _cards[2] = card2;
        _cards[3] = card3;
        _cards[4] = card4;
        _cards[5] = card5;
        _cards[6] = card6;
        _cards[7] = card7;
        _cards[8] = card8;
        _cards[9] = card9;
        _cards[10] = card10;
        _cards[11] = card11;
        _cards[12] = card12;
        _cards[13] = card13;
        _cards[14] = card14;
        _cards[15] = card15;
        _cards[16] = card16;
        _cards[17] = card17;
        _cards[18] = card18;
    }
}
