/*
 * Card cell for a planet in the entity lists. Setting planetClass immediately renames planetSprite
 * to the prefix plus the class's integer value, for example "entity_planet_2" for value 2, and
 * ResetVisuals blanks that sprite.
 */
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class PlanetUnitCardCell : CombatUnitCardCell
{
    public UISprite planetSprite;

    public string planetSpritePrefix = "entity_planet_";

    private PlanetClass _planetClass;

    public PlanetClass planetClass {
        get {
            return _planetClass;
        }
        set {
            _planetClass = value;
            planetSprite.spriteName = string.Format("{0}{1}", planetSpritePrefix, ((int)_planetClass));
        }
    }

    public override void ResetVisuals(){
        base.ResetVisuals();
        planetSprite.spriteName = string.Empty;
    }

}
