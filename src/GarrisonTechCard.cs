/*
 * One clickable card for a single technology type. Setting techType fills its labels and names its
 * GameObject. A click asks the game state to research that technology. Each frame the card
 * switches its backgrounds to the active colors when the shared garrison already has the
 * technology.
 */
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class GarrisonTechCard : MonoBehaviour
{
    public UILabel titleLabel;

    public UILabel descriptionLabel;

    public UISprite headingBackground;

    public UISprite cellBackground;

    public Color normalHeadingColor;

    public Color normalCellColor;

    public Color activeHeadingColor;

    public Color activeCellColor;

    private TechnologyType _techType;

    public GarrisonDialogContext context;

    public string title
    {
        get
        {
            // Unity's bool test treats an unassigned or destroyed label as false, so the card
            // reads as empty instead of throwing.
            return titleLabel ? titleLabel.text : string.Empty;
        }
        set
        {
            if (!titleLabel)
            {
                return;
            }

            titleLabel.text = value;
        }
    }

    public string description
    {
        get { return descriptionLabel ? descriptionLabel.text : string.Empty; }
        set
        {
            if (!descriptionLabel)
            {
                return;
            }

            descriptionLabel.text = value;
        }
    }

    public TechnologyType techType
    {
        get { return _techType; }
        set
        {
            _techType = value;
            title = _techType.Name();
            description = _techType.Description();
            name = _techType.ToString();
        }
    }

    /// <summary>
    /// NGUI sends this message when the card is clicked.
    /// </summary>
    private void OnClick()
    {
        ResearchTech();
    }

    /// <summary>
    /// Does nothing without a context or garrison, or when the garrison's Tech already marks this
    /// type; only a technology the garrison lacks produces a research request.
    /// </summary>
    private void ResearchTech()
    {
        if (context == null)
        {
            return;
        }

        if (context.garrison == null)
        {
            return;
        }

        if (context.garrison.Tech[techType])
        {
            return;
        }

        if (!context.garrison.Tech[techType])
        {
            TibProxy.gameState.DoResearch(techType);
        }
    }

    private void Update()
    {
        if (context == null || context.garrison == null)
        {
            return;
        }

        bool active = context.garrison.Tech[techType];
        headingBackground.color = active ? activeHeadingColor : normalHeadingColor;
        cellBackground.color = active ? activeCellColor : normalCellColor;
    }
}
