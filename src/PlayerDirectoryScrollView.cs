/*
 * A pooled scroll view typed to player directory cell infos; its behaviour comes from the base
 * class.
 */
using TheInfiniteBlack.Unity.UI;

public class PlayerDirectoryScrollView : PooledScrollViewBase<PlayerDirectoryCellInfo>
{
}
