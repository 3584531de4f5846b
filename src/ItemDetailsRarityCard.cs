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
            // The load already running is stopped, so only the newest load sets the icon.
            StopAllCoroutines();
            StartCoroutine(LoadItemTextureAsync());
        }
        // The frame before this one is stored every Update, so a change stamped later in this
        // frame, after this card updated, is still newer on the next frame.
        _lastIconRefreshFrame = Time.frameCount - 1;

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
