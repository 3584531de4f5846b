/*
 * The technology tab of the garrison dialog. It holds one card per TechnologyType, plus labels for
 * the garrison's title, research points and progress, and for the ship's five resource amounts.
 * The dialog assigns a shared context whose garrison drives everything, and with no garrison the
 * labels are blanked. Awake builds the cards once and OnEnable blanks the labels and scrolls to
 * the top. Update rewrites every label each frame while both the ship and the garrison exist.
 */
using System;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client.Events;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class GarrisonTechView : MonoBehaviour
{
    public GarrisonTechCard prefTechCard;

    public UILabel titleLabel;

    public UILabel researchPointsLabel;

    public UILabel researchProgressLabel;

    public UILabel researchUnitValue;

    public UILabel shipMetals;

    public UILabel shipOrganics;

    public UILabel shipGas;

    public UILabel shipRadioactives;

    public UILabel shipDarkMatter;

    public UIScrollView techScrollView;

    public GameObject techListingRoot;

    public UIGrid researchButtonRoot;

    private GarrisonDialogContext _dialogContext;

    public GarrisonDialogContext dialogContext
    {
        get { return _dialogContext; }
        set
        {
            // value must not be null, because the setter reads its garrison right away; a context
            // with no garrison blanks the labels.
            _dialogContext = value;
            // Cards made in Awake before the dialog handed its context over take the new one too.
            foreach (GarrisonTechCard card in techListingRoot.GetComponentsInChildren<GarrisonTechCard>(true))
            {
                card.context = value;
            }

            if (_dialogContext.garrison == null)
            {
                ResetVisualState();
            }
        }
    }

    /// <summary>
    /// One card is created per TechnologyType value, with the context of the moment; replacing
    /// dialogContext later hands the new one to the cards too.
    /// </summary>
    private void InitializeCards()
    {
        Array technologyTypes = Enum.GetValues(typeof(TechnologyType));
        for (int i = 0; i < technologyTypes.Length; ++i)
        {
            var instance = NGUITools.AddChild(techListingRoot.gameObject, prefTechCard.gameObject).GetComponent<GarrisonTechCard>();
            instance.techType = (TechnologyType)technologyTypes.GetValue(i);
            instance.context = dialogContext;
        }
    }

    private void ResetVisualState()
    {
        titleLabel.text = string.Empty;
        researchPointsLabel.text = string.Empty;
        researchProgressLabel.text = string.Empty;
        researchUnitValue.text = string.Empty;
        shipMetals.text = string.Empty;
        shipOrganics.text = string.Empty;
        shipGas.text = string.Empty;
        shipRadioactives.text = string.Empty;
        shipDarkMatter.text = string.Empty;
        techScrollView.ResetPosition();
    }

    /// <summary>
    /// A placeholder context is made only when none has been assigned yet; since it has no
    /// garrison, the setter also blanks the labels.
    /// </summary>
    private void Awake()
    {
        if (dialogContext == null)
        {
            dialogContext = new GarrisonDialogContext();
        }

        InitializeCards();
    }

    private void OnEnable()
    {
        ResetVisualState();
        techScrollView.ResetPosition();
    }

    private void Update()
    {
        if (TibProxy.gameState == null || TibProxy.gameState.MyShip == null)
        {
            return;
        }

        if (_dialogContext == null || _dialogContext.garrison == null)
        {
            return;
        }

        titleLabel.text = _dialogContext.FormattedTitleText;

        // Points used are shown against the garrison level. For example, 3 points used at level 5
        // gives "3 / 5 Points Used".
        researchPointsLabel.text = string.Format("{0} / {1} Points Used", _dialogContext.garrison.Tech.PointsUsed, _dialogContext.garrison.Level);

        // Progress shows one to five decimals: 0.5 prints as 0.5 and 0.123456 as 0.12346.
        researchProgressLabel.text = string.Format("{0:0.0####}", _dialogContext.garrison.Progress);

        // The garrison level is cast to PlanetClass to look up how much progress one research unit
        // is worth.
        researchUnitValue.text = string.Format("1 Research Unit (RU) = {0}", ((PlanetClass)_dialogContext.garrison.Level).ResearchUnitProgressValue());

        shipMetals.text = string.Format("{0}", TibProxy.gameState.MyShip.Metals);
        shipOrganics.text = string.Format("{0}", TibProxy.gameState.MyShip.Organics);
        shipGas.text = string.Format("{0}", TibProxy.gameState.MyShip.Gas);
        shipRadioactives.text = string.Format("{0}", TibProxy.gameState.MyShip.Radioactives);
        shipDarkMatter.text = string.Format("{0}", TibProxy.gameState.MyShip.DarkMatter);
    }
}
