/*
 * A pooled scroll view typed to private chat channel cell infos; its behaviour comes from the base
 * class.
 */
using TheInfiniteBlack.Unity.UI;

public class PrivateChatChannelScrollView : PooledScrollViewBase<PrivateChatChannelCellInfo>
{
}
