namespace TheInfiniteBlack.Library.Items {
    /// <summary>
    /// An item's icon; the name is the texture's file name under the items resources.
    /// </summary>
    public enum ItemIcon : sbyte {
        weapon,
        armor,
        storage,
        harvester,
        engine,
        computer,
        special
    }
}
