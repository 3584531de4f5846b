using System.Collections;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using UnityEngine;

public class ItemDetailsRarityCard : MonoBehaviour {
    public UITexture icon;
    public UISprite borderSprite;
    public UILabel label;

    public Color normalBorderColor;
    public Color selectedBorderColor;

    public ItemDetailsContext dialogContext { get; set; }

    private ItemRarity _rarity;
    public  string resourcePath = "items";
    public ItemRarity rarity {
        get {
            return _rarity;
        }
        set {
            _rarity = value;
            // Names carry the numeric value first so the grid orders rarity cards by value.
            name = string.Format("{0}-{1}", (int)_rarity, _rarity);
            label.text = _rarity.Name();
        }
    }
    
    private int _lastIconRefreshFrame = 0;

    private void OnClick() {
        dialogContext.selectedRarity = rarity;
    }

    /// <summary>
    /// Load the item icon
    /// </summary>
    /// <returns>The item icon.</returns>
    IEnumerator LoadItemTextureAsync() {
        // This returns null if the context has no base item, and formatting the path would then
        // use an empty icon; on hide, the frame stamp from clearing the item can lead here.
        ItemIcon itemIcon = dialogContext.GetBaseItemIconAtRarity(rarity);
       
        string fileName = string.Format("{0}/{1}", resourcePath, itemIcon);
        ResourceRequest request = Resources.LoadAsync(fileName);

        yield return request;

        icon.mainTexture = request.asset as Texture2D;
    }

    void Update() {
        if (dialogContext == null) {
            return;
        }

        // == use the frame count to check to see if we need to refresh the Icon.
        if (_lastIconRefreshFrame < dialogContext.lastUpdateFrame) 
        {
            // StopCoroutine is given a new iterator instance, so it does not stop the load already
            // running, and two loads can finish in either order.
            StopCoroutine(LoadItemTextureAsync());
            StartCoroutine(LoadItemTextureAsync());
        }
        // The frame is stored every Update, so a change stamped in the current frame before this
        // card updates is still seen, because it is compared against the previous frame.
        _lastIconRefreshFrame = Time.frameCount;

        borderSprite.color = (dialogContext.selectedRarity == rarity) 
            ? selectedBorderColor
            : normalBorderColor;
        
    }
    
    private void OnDisable() {
        // Dropping the texture on disable means the icon reloads only when the context next
        // changes, not simply when the card is enabled again.
        icon.mainTexture = null;
    }
}
