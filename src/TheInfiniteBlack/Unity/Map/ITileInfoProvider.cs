namespace TheInfiniteBlack.Unity.Map {
    /// <summary>
    /// Holds the atlas whose sprite names a tile's sprite may take.
    /// </summary>
    public interface ITileInfoProvider {
        UIAtlas mapAtlas { get; }
    }
}
