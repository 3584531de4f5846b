/*
 * Inspector-edited settings for one portrait cache; PortraitCache.Build reads them, and
 * PortraitManager keys caches by imageSize.
 */
using UnityEngine;
using System;
using AdvancedInspector;

[Serializable]
[AdvancedInspector]
public class PortraitCacheInfo
{

    [Inspect(0)]
    public int imageSize;

    [Inspect(1)]
    public int maxCacheSize;

    [Inspect(2)]
    public float cacheExpireTime;

    [Inspect(3)]
    public Texture2D defaultTexture;
}
