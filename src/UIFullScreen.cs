using UnityEngine;

/// <summary>
/// Toggles between full screen and a fixed 1280x720 window, and saves the choice under the "FS"
/// PlayerPrefs key.
/// </summary>
public class UIFullScreen : MonoBehaviour
{
    public UIButton button;

    public UILabel label;

    void Awake()
    {
        if(button != null)
        {
            UIEventListener.Get(button.gameObject).onClick = OnClickBtn;
        }
	}

    // Use this for initialization
    void Start()
    {
        // Restores the saved full-screen choice. Otherwise, as when the screen is already full,
        // the label is set here to offer the other mode, because Set writes it only on a switch.
        if (PlayerPrefs.GetInt("FS", 0) == 1 && !Screen.fullScreen)
        {
            Set(true);
        }
        else if (label != null)
        {
            label.text = Localization.Get(Screen.fullScreen ? "Windowed" : "Full Screen");
        }
    }

    /// <summary>
    /// Handles clicks on this object. OnClickBtn handles the separately assigned button.
    /// </summary>
    void OnClick()
    {
        Set(!Screen.fullScreen);
    }

    void OnClickBtn(GameObject go)
    {
        Set(!Screen.fullScreen);
    }

    void Set(bool full)
    {
        // Already in the requested mode, so the resolution, the label and the saved preference are
        // all left alone.
        if (Screen.fullScreen == full) return;

        if (full)
        {
            Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, true);

            if (label != null)
            {
                label.text = Localization.Get("Windowed");
            }

            PlayerPrefs.SetInt("FS", 1);
        }
        else
        {
            // Windowed mode always uses 1280x720, whatever the previous window size was.
            Screen.SetResolution(1280, 720, false);

            if (label != null)
            {
                label.text = Localization.Get("Full Screen");
            }
            PlayerPrefs.SetInt("FS", 0);
        }
    }
}
