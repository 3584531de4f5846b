/*
 * Keeps a fixed-size array of portrait entries for one image size. SortCache keeps the array
 * ordered with the latest expiry first and empty slots last. A new entry always goes into the last
 * slot, so when the array is full it replaces the entry that expires soonest and destroys that
 * entry's texture. Lookups and updates push an entry's expiry forward and re-sort the array.
 * Textures other than the shared default are destroyed when their entry is removed or its texture
 * is replaced.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// Caches portraits and expires them after a configured time.
/// </summary>
public class PortraitCache
{
    private PortraitCacheEntry[] _cache = null;
    private float _expireTime = 0f;
    private int _nextOpenCacheIdx = 0;

    private PortraitCache() { }

    public static PortraitCache Build(PortraitCacheInfo def)
    {
        // The array length is fixed at maxCacheSize and must be at least one, since Add writes to
        // the last index.
        return new PortraitCache() {
            defaultTexture = def.defaultTexture,
            _expireTime = def.cacheExpireTime,
            imageSize = def.imageSize,
            _cache = new PortraitCacheEntry[def.maxCacheSize]
        };
    }

    public Texture2D defaultTexture { get; private set; }
    public int imageSize { get; private set; }

    /// <summary>
    /// A hit pushes the expiry forward and re-sorts the cache, so the entry is not the next one
    /// replaced. Player names are matched exactly, with case counting.
    /// </summary>
    public bool TryGetPortrait(string playerName, out PortraitCacheEntry portrait)
    {
        for (int i=0; i < _cache.Length; i++)
        {
            if (_cache[i] != null && _cache[i].playerName.Equals(playerName))
            {
                portrait = _cache[i];
                portrait.expireTime = RealTime.time + _expireTime;
                SortCache();
                return true;
            }
        }

        portrait = null;
        return false;
    }

    public bool Contains(string playerName)
    {
        for (int i = 0; i < _cache.Length; i++)
        {
            if (_cache[i] != null && _cache[i].playerName.Equals(playerName))
            {
                return true;
            }
        }

        return false;
    }

    public PortraitCacheEntry AddDefault(string playerName)
    {
        return Add(playerName, defaultTexture);
    }

    /// <summary>
    /// A name already in the cache keeps its entry object and gets the new texture and a fresh
    /// expiry. Otherwise a new entry is created and stored through the private Add.
    /// </summary>
    public PortraitCacheEntry Add(string playerName, Texture2D texture)
    {
        PortraitCacheEntry portrait;

        if (TryGetPortrait(playerName, out portrait))
        {
            portrait.SetTexture(texture, defaultTexture);
            portrait.expireTime = RealTime.time + _expireTime;
        }
        else
        {
            portrait = new PortraitCacheEntry(playerName, texture);
            Add(portrait);
        }

        SortCache();

        return portrait;
    }

    /// <summary>
    /// This is a bubble sort that moves empty slots toward the end and larger expiry times toward
    /// the front. For example, [null, A expiring at 5, B at 9] becomes [A, B, null] after the first
    /// pass and [B, A, null] after the second.
    /// </summary>
    private void SortCache()
    {
        _nextOpenCacheIdx = _cache.Length - 1;

        for (int i = 0; i < _cache.Length; i++ )
        {
            for (int j = 0; j < (_cache.Length - 1); j++)
            {
                // An empty slot at j+1 is left in place, so empty slots collect at the end.
                if (_cache[j + 1] == null) { continue; }

                if (_cache[j] == null) 
                {
                    Swap(j, j + 1);
                    _nextOpenCacheIdx = j + 1;
                    continue;
                }

                if (_cache[j].expireTime < _cache[j+1].expireTime)
                {
                    Swap(j, j + 1);
                }
            }
        }
    }

    private void Swap(int a, int b)
    {
        var cacheVal = _cache[a];
        _cache[a] = _cache[b];
        _cache[b] = cacheVal;
    }

    private void Add(PortraitCacheEntry portrait)
    {
        portrait.expireTime = RealTime.time + _expireTime;

        // We only add new cache entries to the last index
        if (_cache[_cache.Length - 1] != null)
        {
            // After sorting, the last slot holds either nothing or the entry that expires soonest.
            // For example, with three slots [C at 20, A at 10, B at 5], adding D removes B, and D
            // sorts to the front with the newest expiry.
            Remove(_cache.Length - 1);
        }

        _cache[_cache.Length - 1] = portrait;

        SortCache();
    }

    public void UpdatePortrait(PortraitCacheEntry portrait, Texture2D texture2D)
    {
        // The entry is re-sorted in this cache's array, so it must be an entry held by this cache.
        portrait.SetTexture(texture2D, defaultTexture);
        portrait.expireTime = RealTime.time + _expireTime;

        SortCache();
    }

    private void Remove(int cacheIdx)
    {
        if (cacheIdx > (_cache.Length - 1) || _cache[cacheIdx] == null)
        {
            return;
        }

        var oldTexture = _cache[cacheIdx].texture;
        // The entry's texture field is cleared, so code still holding the entry sees null rather
        // than a destroyed texture.
        _cache[cacheIdx].texture = null;

        if (oldTexture != null && oldTexture != defaultTexture)
        {
            GameObject.Destroy(oldTexture);
        }

        _cache[cacheIdx] = null;
    }

    /// <summary>
    /// Removes every entry and destroys each texture that is not the default.
    /// </summary>
    public void Flush()
    {
        for (int i = 0; i < _cache.Length; i++)
        {
            if (_cache[i] != null)
            {
                Remove(i);
            }

            _cache[i] = null;
        }
    }

    public void DumpContents()
    {
        // Logs one bracketed item per slot in array order, marking empty slots, missing textures
        // and default textures, with the image size as a prefix.
        var builder = new StringBuilder();

        for (int i=0; i < _cache.Length; i++)
        {
            if (_cache[i] == null)
            {
                builder.Append("[null]");
            }
            else if(_cache[i].texture == null)
            {
                builder.Append("[" + _cache[i].playerName + "nullTex:" + _cache[i].expireTime + "]");
            }
            else if (_cache[i].texture == defaultTexture)
            {
                builder.Append("[" + _cache[i].playerName + "- defaultTex:" + _cache[i].expireTime + "]");
            }
            else
            {
                builder.Append("[" + _cache[i].playerName + ":" + _cache[i].expireTime + "]");
            }
        }

        Debug.Log(this.imageSize + ": " + builder.ToString());
    }
}
