/*
 * Each frame, once the game state and the player's ship exist, copies bank balances and cargo
 * amounts into labels and shows the hull points in a colour chosen by the fraction of maximum
 * hull. Credits, black dollars and hull use the n0 format, which groups digits and drops decimals.
 * Cargo amounts are printed plainly.
 */
using UnityEngine;
using TheInfiniteBlack.Unity;

public class InfoBar : MonoBehaviour
{
    public UILabel creditsLabel;
    public UILabel blackDollarsLabel;
    public UILabel metalsLabel;
    public UILabel organicsLabel;
    public UILabel gasLabel;
    public UILabel raidoactivesLabel;
    public UILabel darkMatterLabel;
    public UILabel hullLabel;

    readonly Color _hullYellow = new Color(1.0f, 1.0f, 0.0f);
    readonly Color _hullOrange = new Color(1.0f, 0.68f, 0.0f);
    readonly Color _hullRed = new Color(1.0f, 0.0f, 0.0f);

    void UpdateVisuals()
    {
        creditsLabel.text = string.Format("{0:n0}", TibProxy.gameState.Bank.Credits);
        blackDollarsLabel.text = string.Format("{0:n0}", TibProxy.gameState.Bank.BlackDollars);
        metalsLabel.text = string.Format("{0}", TibProxy.gameState.MyShip.Metals);
        organicsLabel.text = string.Format("{0}", TibProxy.gameState.MyShip.Organics);
        gasLabel.text = string.Format("{0}", TibProxy.gameState.MyShip.Gas);
        raidoactivesLabel.text = string.Format("{0}", TibProxy.gameState.MyShip.Radioactives);
        darkMatterLabel.text = string.Format("{0}", TibProxy.gameState.MyShip.DarkMatter);

        float hull = TibProxy.gameState.MyShip.Hull;
        float maxHull = TibProxy.gameState.MyShip.MaxHull;
        // For example, 45 hull of 100 gives 45 percent, which is orange. 90 percent or more is
        // white, 50 percent or more is yellow, 20 percent or more is orange, and anything lower is
        // red. A hull of 0 with a maximum of 0 gives NaN, which fails every comparison and ends up
        // red.
        float percent = 100.0f * (hull / maxHull);
        if (percent >= 90.0f)
        {
            hullLabel.color = Color.white;
        }
        else if (percent >= 50.0f)
        {
            hullLabel.color = _hullYellow;
        }
        else if (percent >= 20.0f)
        {
            hullLabel.color = _hullOrange;
        }
        else
        {
            hullLabel.color = _hullRed;
        }
        hullLabel.text = string.Format("{0:n0}", hull);
    }

    void Start() 
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Both checks are needed because UpdateVisuals reads the bank and the ship without
        // checking either for null.
        if (TibProxy.gameState == null)
        {
            return;
        }
        if (TibProxy.gameState.MyShip == null)
        {
            return;
        }

        UpdateVisuals();
    }
}
