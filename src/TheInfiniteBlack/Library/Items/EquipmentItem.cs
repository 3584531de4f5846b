namespace TheInfiniteBlack.Library.Items {
    /// <summary>
    /// An item a ship, bank or starport holds.
    /// </summary>
    public class EquipmentItem {
    }
}
