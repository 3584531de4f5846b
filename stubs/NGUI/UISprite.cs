// Stand-in for the NGUI UI toolkit: UISprite, UITexture, UIAtlas and UISpriteData.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sprite's rectangle on its atlas texture, in pixels from the texture's top-left, with the
/// transparent padding trimmed around it.
/// </summary>
[System.Serializable]
public class UISpriteData {
    public string name = "Sprite";
    public int x;
    public int y;
    public int width;
    public int height;
    public int paddingLeft;
    public int paddingRight;
    public int paddingTop;
    public int paddingBottom;
}

/// <summary>
/// A texture holding many sprites, with the material that draws them.
/// </summary>
public class UIAtlas : MonoBehaviour {
    public Material spriteMaterial;
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    /// <summary>The sprite with this name, or null.</summary>
    public UISpriteData GetSprite(string name) {
        if (string.IsNullOrEmpty(name)) {
            return null;
        }
        for (var i = 0; i < spriteList.Count; i++) {
            if (spriteList[i] != null && spriteList[i].name == name) {
                return spriteList[i];
            }
        }
        return null;
    }
}

/// <summary>
/// A widget that shows one sprite of an atlas, chosen by name.
/// </summary>
public class UISprite : UIWidget {
    public UIAtlas atlas;
    public string spriteName;

    /// <summary>The atlas entry of the current sprite, or null.</summary>
    private UISpriteData GetAtlasSprite() {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
    }

    /// <summary>Sizes the widget to the sprite's pixel size, padding included.</summary>
    public override void MakePixelPerfect() {
        base.MakePixelPerfect();
        var sp = GetAtlasSprite();
        if (sp != null) {
            width = sp.width + sp.paddingLeft + sp.paddingRight;
            height = sp.height + sp.paddingTop + sp.paddingBottom;
        }
    }
}

/// <summary>
/// A widget that shows a whole texture.
/// </summary>
public class UITexture : UIWidget {
    public Texture mainTexture;
}
