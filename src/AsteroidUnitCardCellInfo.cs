using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;
using UnityEngine;

/// <summary>
/// The card of an asteroid: its class, and the time to the next load while the own ship harvests it.
/// </summary>
public class AsteroidUnitCardCellInfo : UnitCardCellInfoBase
{
	public AsteroidUnitCardCellInfo(Transform prefab, Asteroid entity) : base(prefab, entity)
	{
	}

	protected override void SetCardVisuals(UnitCardCellBase cell)
	{
		var card = (AsteroidUnitCardCell)cell;
		var state = TibProxy.gameState;
		card.asteroidClass = ((Asteroid)mCellData).Class;
		card.harvestTimerText = state != null && state.MyHarvestTarget == mCellData ? state.HarvestCooldown.RemainingSecondsString : string.Empty;
	}
}
