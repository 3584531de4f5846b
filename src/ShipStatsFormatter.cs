using System.Text;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;

/// <summary>
/// The ship details' stat lines: offensive (level, weapon, computer, special) and defensive (hull,
/// armor, engine, storage, harvester), one line each, "None" for an empty slot.
/// </summary>
public static class ShipStatsFormatter
{
	public static string FormattedOffensiveStats(Ship ship)
	{
		var sb = new StringBuilder();
		sb.AppendFormat("Level: {0:F2}", ship.Level);
		AppendSlots(sb, ship, ItemType.Weapon, ItemType.Computer, ItemType.Special);
		return sb.ToString();
	}

	public static string FormattedDefensiveStats(Ship ship)
	{
		var sb = new StringBuilder();
		sb.AppendFormat("Hull: {0} / {1}", ship.Hull, ship.MaxHull);
		AppendSlots(sb, ship, ItemType.Armor, ItemType.Engine, ItemType.Storage, ItemType.Harvester);
		return sb.ToString();
	}

	static void AppendSlots(StringBuilder sb, Ship ship, params ItemType[] slots)
	{
		foreach (var slot in slots)
		{
			var item = ship.GetEquippedItem(slot);
			sb.AppendLine().AppendFormat("{0}: {1}", slot.Name(), item == null ? "None" : item.LongName);
		}
	}
}
