using TheInfiniteBlack.Library.Entities;
using UnityEngine;

/// <summary>
/// A ship's class and level in the item dialog's header.
/// </summary>
public class ShipStats : MonoBehaviour
{
	public UILabel statsLabel;

	public void UpdateVisuals(Ship ship)
	{
		statsLabel.text = string.Format("{0} Level {1:F2}", ship.Class, ship.Level);
	}
}
