using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// The card of floating cargo: money, a resource, or an item (crates too).
/// </summary>
public class CargoUnitCardCellInfo : UnitCardCellInfoBase
{
	public CargoUnitCardCellInfo(Transform prefab, CargoEntity entity) : base(prefab, entity)
	{
	}

	protected override void SetCardVisuals(UnitCardCellBase cell)
	{
		var card = (CargoUnitCardCell)cell;
		var money = mCellData as CargoMoney;
		var resource = mCellData as CargoResource;
		if (money != null)
		{
			card.SetCargoMoney(money.IsBlackDollars);
		}
		else if (resource != null)
		{
			card.SetCargoResource(resource.Resource);
		}
		else
		{
			card.SetCargoItem();
		}
	}
}
