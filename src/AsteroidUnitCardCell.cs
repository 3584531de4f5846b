/*
 * Shows an asteroid card in a unit list. It builds on the base card behaviour by choosing one of
 * five sprite names from the asteroid class family and showing a harvest timer label only when
 * that label has text. ResetVisuals hides and clears the timer. UpdateVisuals runs the base
 * update, sets the icon and then decides whether the timer is visible. Callers therefore set
 * asteroidClass and harvestTimerText before calling UpdateVisuals.
 */
using UnityEngine;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;

public class AsteroidUnitCardCell: UnitCardCellBase
{
	public UISprite entitySprite = null;
	public UILabel harvestTimer = null;
	
	public string darkMatterTypeSprite = "entity_asteroid_darkmatter";
	public string iceTypeSprite = "entity_asteroid_ice";
	public string metalTypeSprite = "entity_asteroid_metal";
	public string radioactiveTypeSprite = "entity_asteroid_radioactive";
	public string rockTypeSprite = "entity_asteroid_rock";
	
	/// <summary>
	/// Read only by SetAsteroidIcon during UpdateVisuals, so a change shows up at the next update.
	/// </summary>
	public AsteroidClass asteroidClass { get; set; }
	/// <summary>
	/// Reads and writes the label text directly, so harvestTimer must be assigned before this is
	/// used.
	/// </summary>
	public string harvestTimerText { get { return harvestTimer.text; } set { harvestTimer.text = value; } }
	
	private string _spriteName = null;
	
	public override void ResetVisuals()
	{
		base.ResetVisuals();

        harvestTimer.enabled = false;
		harvestTimer.text = string.Empty;
	}

    public override void UpdateVisuals()
	{
        base.UpdateVisuals();
        SetAsteroidIcon();
        // Visibility follows the text. Setting the text to an empty string and updating again
        // hides the label.
        harvestTimer.enabled = !string.IsNullOrEmpty(harvestTimerText);
	}

    /// <summary>
    /// Maps each of the four tiers of a family to one shared sprite. For example, IceOne through
    /// IceFour all show iceTypeSprite.
    /// </summary>
    private void SetAsteroidIcon()
    {
        // There is no default branch, so a class outside these twenty cases leaves the sprite as
        // it was.
        switch (asteroidClass)
        {
            case AsteroidClass.DarkMatterOne:
            case AsteroidClass.DarkMatterTwo:
            case AsteroidClass.DarkMatterThree:
            case AsteroidClass.DarkMatterFour:
                entitySprite.spriteName = darkMatterTypeSprite;
                break;
            case AsteroidClass.IceOne:
            case AsteroidClass.IceTwo:
            case AsteroidClass.IceThree:
            case AsteroidClass.IceFour:
                entitySprite.spriteName = iceTypeSprite;
                break;
            case AsteroidClass.MetalOne:
            case AsteroidClass.MetalTwo:
            case AsteroidClass.MetalThree:
            case AsteroidClass.MetalFour:
                entitySprite.spriteName = metalTypeSprite;
                break;
            case AsteroidClass.RadioactiveOne:
            case AsteroidClass.RadioactiveTwo:
            case AsteroidClass.RadioactiveThree:
            case AsteroidClass.RadioactiveFour:
                entitySprite.spriteName = radioactiveTypeSprite;
                break;
            case AsteroidClass.RockOne:
            case AsteroidClass.RockTwo:
            case AsteroidClass.RockThree:
            case AsteroidClass.RockFour:
                entitySprite.spriteName = rockTypeSprite;
                break;
        }
    }
}
