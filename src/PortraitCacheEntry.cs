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
    /// The new texture is only stored if a texture is already present. When the current texture is
    /// null the call does nothing. The old texture is destroyed, even if it is a shared default.
    /// </summary>
    public void SetTexture(Texture2D texture2D)
    {
        if (this.texture != null)
        {
            var oldTexture = this.texture;
            this.texture = texture2D;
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
