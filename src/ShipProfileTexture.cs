/*
 * Shows the profile image for a ship class on the sibling UITexture. The image is loaded from
 * Resources under resourcePath and unloaded whenever the component is hidden or disabled.
 * _currentShipClass remembers the loaded class, so a Show with the same class keeps the current
 * texture. UnloadTexture sets it back to Command, which forces the next Show of a real class to
 * load again.
 */
using UnityEngine;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity;

/// <summary>
/// A component that shows a specific ship profile Texture2D
/// </summary>
[RequireComponent(typeof(UITexture))]
public class ShipProfileTexture : MonoBehaviour {
    public string resourcePath = "profile";

    private UITexture _shipTexture;
    private bool _isVisible = false;
    private ShipClass _currentShipClass;

    /// <summary>
    /// Is the profile image shown/hidden
    /// </summary>
    public bool isVisible {
        get { return _isVisible; }
        set {
            _isVisible = value;
            // Hiding always unloads, so a later Show reloads the texture from Resources.
            _shipTexture.enabled = _isVisible;

            if (!_isVisible) {
                UnloadTexture();
            }
        }
    }

    /// <summary>
    /// Shows the specified ship profile
    /// </summary>
    /// <param name="shipClass">the ship class portrait to show</param>
    public void Show(ShipClass shipClass) {
        isVisible = true;
        UpdateShipProfile(shipClass);
    }

    /// <summary>
    /// Hides the profile.
    /// </summary>
    public void Hide() {
        isVisible = false;
    }

    /// <summary>
    /// Hides the profile, and unloads the profile image
    /// </summary>
    public void Unload() {
        isVisible = false;
        UnloadTexture();
    }

    private void UpdateShipProfile(ShipClass shipClass) {
        if (_currentShipClass == shipClass) {
            return;
        }

        // The old texture is released before the new class loads, even if the new load then fails.
        UnloadTexture();

        _currentShipClass = shipClass;
        // No image is loaded for these classes, so the texture stays empty.
        if (_currentShipClass == ShipClass.Command || _currentShipClass == ShipClass.Invalid || _currentShipClass == ShipClass.Max) {
            return;
        }

        string spriteName = string.Format("{0}/profile_ship_{1}", resourcePath, (int)shipClass);

        Texture2D sprite = Resources.Load<Texture2D>(spriteName);
        if (sprite == null) {
            this.LogW(string.Format("did not load {0}", spriteName));
            return;
        }

        _shipTexture.mainTexture = sprite;
        // The texture is sized to its native pixels, and Balanced is then drawn at half scale.
        _shipTexture.width = sprite.width;
        _shipTexture.height = sprite.height;

        if (shipClass == ShipClass.Balanced) {
            _shipTexture.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        else {
            _shipTexture.transform.localScale = Vector3.one;
        }
    }

    private void UnloadTexture() {
        if (_shipTexture.mainTexture != null) {
            Object oldResource = _shipTexture.mainTexture;
            _shipTexture.mainTexture = null;
            Resources.UnloadAsset(oldResource);
        }
        // Command marks that no class is loaded, so UpdateShipProfile will not treat the next real
        // class as already shown.
        _currentShipClass = ShipClass.Command;
    }
    
    private void Awake() {
        _shipTexture = GetComponent<UITexture>();
        _currentShipClass = ShipClass.Command;
        // The component starts hidden with no texture.
        Unload();
    }

    private void OnDisable() {
        UnloadTexture();
    }
}
