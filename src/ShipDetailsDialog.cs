/*
 * Shows one Ship, passed as the single argument, in a dialog with its stats, names, equip points,
 * a class image, the player's portrait and one EquipmentItemSlot per child slot. OnShow fills
 * everything once. Update then polls the ship's LastChangeFlagID each frame and redraws only when
 * it differs from the last value drawn, reloading the class image only when the class itself
 * changed. OnHide drops the ship, which stops that polling, and clears the widgets and textures.
 */
using System;
using System.Collections;
using UnityEngine;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Library.Items;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;

public class ShipDetailsDialog : DialogBase 
{
    public int portraitSize = 256;
    public string shipImagePath;
    public string shipImageFilenamePrefix = "profile_ship_";

    public UITexture portrait;
    public UITexture image;
    public UILabel offensiveStats;
    public UILabel defensiveStats;
    public UILabel title;
    public UILabel subtitle;
    public UILabel shipClass;
    public UILabel equipPoints;

    private Ship _ship = null;
    private EquipmentItemSlot[] _itemSlots;
    private ShipClass _lastShipClass;
    /// <summary>
    /// Last LastChangeFlagID drawn; Update compares against it to skip redraws while the ship is
    /// unchanged.
    /// </summary>
    private int _shipLastChangedId = 0;

    protected override bool ProcessArgs(object[] args) {
        if (args.Length != 1) {
            throw new ArgumentException("Expected args length is 1");
        }

        // A non-Ship argument throws InvalidCastException here. OnShow, UpdateVisuals and
        // LoadPortrait use _ship without a null check, so it must be set before the dialog shows.
        _ship = (Ship) args[0];
        return true;
    }

    /// <summary>
    /// Opens the player's leaderboard page in the inline web browser
    /// </summary>
    public void ShowLeaderboardPage() {
        // After OnHide _ship is null, so a late click does nothing.
        if (_ship == null) {
            return;
        }
        sbyte serverId = TibProxy.Instance.serverId;
        string url = WebFiles.GetPlayerLeaderboardUrl(_ship.Player, serverId);
        InlineWebBrowser.Show(url);
    }

    /// <summary>
    /// Shows the ItemManagementDialog in InventoryList mode for the current _ship; showing it closes
    /// this dialog with the others.
    /// </summary>
    public void ShowInventory() {
        DialogManager.ShowDialog<ItemManagementDialog>(_ship, ItemManagementDialog.DisplayMode.Inventory);
    }

    /// <summary>
    /// Shows the ItemManagementDialog in EquippedItemList mode for the current _ship; showing it closes
    /// this dialog with the others.
    /// </summary>
    public void ShowEquipped() {
        DialogManager.ShowDialog<ItemManagementDialog>(_ship, ItemManagementDialog.DisplayMode.EquippedItems);
    }

    protected void UpdateVisuals() {
        // stats
        offensiveStats.text = ShipStatsFormatter.FormattedOffensiveStats(_ship);
        defensiveStats.text = ShipStatsFormatter.FormattedDefensiveStats(_ship);

        // namings
        title.text = _ship.Player.Name;
        subtitle.text = _ship.SubTitle;
        shipClass.text = _ship.Class.ToString();
        equipPoints.text = string.Format("{0} of {1} Equip Points", _ship.UsedEP, _ship.MaxEP);

        // Each slot asks for the item equipped in its own itemType. SetItem returns early for an
        // unchanged item, so redrawing on every ship change does not reload slot icons.
        for (int i=0; i<_itemSlots.Length; i++) {
            _itemSlots[i].SetItem(_ship.GetEquippedItem(_itemSlots[i].itemType));
        }
    }

    #region DialogBase Overrides

    protected override void OnShow() {
        base.OnShow();
        LoadShipImage();
        UpdateVisuals();
        // Zeroed after drawing, so the first Update redraws once more unless the ship's
        // LastChangeFlagID is 0.
        _shipLastChangedId = 0;
        // Recorded so that Update reloads the class image only when the class differs from the one
        // loaded here.
        _lastShipClass = _ship.Class;

        StartCoroutine(LoadPortrait());
    }

    protected override void OnAwake() {
        base.OnAwake();
        ResetVisuals();
        // Collected once. GetComponentsInChildren skips inactive children by default, so slots
        // that are inactive at Awake are never filled.
        _itemSlots = GetComponentsInChildren<EquipmentItemSlot>();
    }

    protected override void OnHide() {
        base.OnHide();
        // Clearing _ship stops Update from polling a ship that is no longer shown.
        _ship = null;
        portrait.mainTexture = null;
        UnloadShipImage();
        ResetVisuals();
        UnloadPortrait();
    }

    protected override void OnRegisterEventHandlers() { }

    protected override void OnUnRegisterEventHandlers() { }

    #endregion // end DialogBase Overrides

    /// <summary>
    /// Resets the UI widgets
    /// </summary>
    private void ResetVisuals() {
        image.mainTexture = null;
        offensiveStats.text = string.Empty;
        defensiveStats.text = string.Empty;
        title.text = string.Empty;
        subtitle.text = string.Empty;
        shipClass.text = string.Empty;
        equipPoints.text = string.Empty;
    }

    /// <summary>
    /// Loads and display the ship image
    /// </summary>
    private void LoadShipImage() {
        if (_ship == null) {
            return;
        }
        // Example: shipImagePath "ships", the default prefix and a class whose value is 3 give
        // "ships/profile_ship_3".
        string shipImageName = string.Format("{0}/{1}{2}", shipImagePath, shipImageFilenamePrefix, ((int)_ship.Class));
        Texture2D texture = Resources.Load<Texture2D>(shipImageName);
        if (texture == null) {
            this.LogD(string.Format("Could not load texture: {0}", shipImageName));
            return;
        }
        image.mainTexture = texture;
        // Free lets width and height both be set to the texture's pixel size. Switching to
        // BasedOnWidth afterwards keeps that ratio if the width later changes.
        image.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        image.width = texture.width;
        image.height = texture.height;
        image.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
    }

    /// <summary>
    /// Unloads the ship image
    /// </summary>
    private void UnloadShipImage() {
        if (image.mainTexture != null) {
            Resources.UnloadAsset(image.mainTexture);
        }
    }

    /// <summary>
    /// Loads the portrait
    /// </summary>
    /// <returns>the coroutine enumerator</returns>
    private IEnumerator LoadPortrait() {
        yield return StartCoroutine(PortraitManager.Instance.LoadPortrait(_ship.Player.Name, portraitSize, portrait));
    }

    private void UnloadPortrait() {
        if (portrait.mainTexture == null) {
            return;
        }
    }

    #region MonoBehaviour Methods

    void Update() {
        if (_ship == null) {
            return;
        }

        // An unchanged flag means there is nothing to redraw this frame.
        if (_ship.LastChangeFlagID == _shipLastChangedId) {
            return;
        }

        UpdateVisuals();
        _shipLastChangedId = _ship.LastChangeFlagID;

        // Stats and slots are redrawn on any change, but the class image is swapped only when the
        // class changed.
        if (_ship.Class == _lastShipClass) {
            return;
        }

        UnloadShipImage();
        LoadShipImage();

        _lastShipClass = _ship.Class;
    }

    #endregion
}
