using System.Collections;
using System.Text;
using UnityEngine;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;

[RequireComponent(typeof(Spellbook.Unity.SBUI.SBUIButton))]
[RequireComponent(typeof(BoxCollider))]
public class EquipmentItemSlot : MonoBehaviour {
    public string resourcePath = "items";

    public ItemType itemType;

    private UITexture _itemIcon = null;
    private UILabel _itemLabel = null;
    private BoxCollider _collider = null;
    private EquipmentItem _item = null;

    /// <summary>
    /// Sets the equipment item to be represented by this slot
    /// </summary>
    /// <param name="item">the equipment item to represent, or null to clear</param>
    public void SetItem(EquipmentItem item) {
        // Comparison is by reference, so setting the same item again does not start another
        // texture load.
        if (_item == item) {
            return;
        }

        _item = item;

        if (_item == null) {
            Clear();
            // The collider is off while the slot is empty, so an empty slot cannot be clicked.
            _collider.enabled = false;
            return;
        }

        _collider.enabled = true;
        _itemIcon.enabled = true;
        StringBuilder buffer = new StringBuilder();
        item.AppendName(buffer);
        _itemLabel.text = buffer.ToString();

        // start the loading coroutine to get the texture
        StartCoroutine(LoadItemTexture());
    }

    void Awake() {
        _itemIcon = GetComponentInChildren<UITexture>();
        _itemLabel = GetComponentInChildren<UILabel>();
        _collider = GetComponent<BoxCollider>();
        // An empty slot shows its item type name as the placeholder text.
        _itemLabel.text = itemType.ToString();
    }

    void OnDisable() {
        Clear();
    }

    /// <summary>
    /// Resets the UI/state of the icon and component to be ready for the next value
    /// </summary>
    private void Clear() {
        this.LogD("----------------- Clearing equipment slot");
        _item = null;
        _itemLabel.text = itemType.ToString();
        _itemIcon.enabled = false;
        // Nothing to unload when no icon texture has loaded yet.
        if (_itemIcon.mainTexture == null) {
            return;
        }
        Object old = _itemIcon.mainTexture;
        _itemIcon.mainTexture = null;
        Resources.UnloadAsset(old);
    }

    /// <summary>
    /// Coroutine used to load the texture associated with the equipment item
    /// </summary>
    /// <returns>IEnumerator</returns>
    private IEnumerator LoadItemTexture() {
        // A Clear or SetItem that runs before the load finishes makes this load stale.
        var item = _item;
        string iconName = _item.Icon.ToString();
        string fileName = string.Format("{0}/{1}", resourcePath, iconName);
        this.LogD("------ loading item: " + fileName);
        ResourceRequest request = Resources.LoadAsync(fileName);
        yield return request;
        Texture2D tex = request.asset as Texture2D;
        if (tex == null) {
            this.LogD(string.Format("did not load {0}", fileName));
            yield break;
        }

        // Assigned only after the async load completes, and only if the slot still shows this item.
        if (item != _item) {
            yield break;
        }
        _itemIcon.mainTexture = tex;
    }
}
