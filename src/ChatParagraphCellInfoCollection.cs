/*
 * Chat line list for a scroll view. Values are returned in reverse list order, and pruning drops a
 * block from the front of the list once the list reaches a limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChatParagraphCellInfoCollection : PooledScrollViewCellInfoCollectionBase<ChatParagraphCellInfo>
{
    protected override IEnumerable<ChatParagraphCellInfo> GetValues()
    {
        var enumerable = mInfoList.ToList();
        enumerable.Reverse();
        return enumerable;
    }

    public bool PruneHistory(int maxSize, int pruneSize)
    {
        // e.g. maxSize 1000 and pruneSize 100: at 1000 entries the first 100 go, leaving 900.
        // Returns true whenever the limit was reached.
        if (mInfoList.Count < maxSize )
        {
            return false;
        }

        // prune the oldest
        var oldest = mInfoList.Take(pruneSize).ToList();
        foreach (var entry in oldest)
        {
            mInfoList.Remove(entry);
        }
        return true;
    }
}
