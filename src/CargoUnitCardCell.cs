/*
 * Shows a cargo card's icon by setting a single sprite name. Resource cargo uses a prefix followed
 * by the enum's numeric value, while items and money use fixed names. ResetVisuals clears the
 * sprite after the base reset.
 */
using UnityEngine;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Unity;

public class CargoUnitCardCell: UnitCardCellBase
{
	public UISprite cargoSprite = null;
	
	public string bdSpriteName = "entity_cargo_blackdollars";
	public string creditSpriteName = "entity_cargo_credits";
	public string resourceSpritePrefix = "entity_cargo_";
	public string cargoItemSprite = "entity_cargo";
	
	public void SetCargoResource(ResourceType resourceType)
	{
		// Uses the enum's integer value, not its name. A resource whose value is 3 gives
		// "entity_cargo_3" with the default prefix.
		string cargo = string.Format("{0}{1}", resourceSpritePrefix, (int)resourceType);
		cargoSprite.spriteName = cargo;
	}
	public void SetCargoItem() {
		cargoSprite.spriteName = cargoItemSprite;
	}
	public void SetCargoMoney(bool isBlackDollars) {
		cargoSprite.spriteName = isBlackDollars ? bdSpriteName : creditSpriteName;
	}

	public override void ResetVisuals()
	{
		base.ResetVisuals();
		
		cargoSprite.spriteName = string.Empty;
	}
}
