using UnityEngine;
using System;

/// <summary>
/// Encapsulates a portrait texture.
/// </summary>
public class PortraitCacheEntry : IComparable<PortraitCacheEntry>
{
    public readonly string playerName;
    public Texture2D texture;
    public float expireTime = 0f;

    public PortraitCacheEntry(string player, Texture2D texture)
    {
        this.playerName = player;
        this.texture = texture;
    }

    /// <summary>
    /// Stores the new texture and destroys the old one, unless the old one is the cache's shared
    /// default.
    /// </summary>
    public void SetTexture(Texture2D texture2D, Texture2D defaultTexture)
    {
        var oldTexture = this.texture;
        this.texture = texture2D;
        if (oldTexture != null && oldTexture != defaultTexture && oldTexture != texture2D)
        {
            GameObject.Destroy(oldTexture);
        }
    }

    /// <summary>
    /// Orders entries by expiry time. Any entry sorts after null.
    /// </summary>
    public int CompareTo(PortraitCacheEntry other)
    {
        if (other == null) { return 1; }

        return this.expireTime.CompareTo(other.expireTime);
    }
}
