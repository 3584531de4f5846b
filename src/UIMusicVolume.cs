using UnityEngine;

/// <summary>
/// Add to any music volume slider control
/// </summary>
[RequireComponent(typeof(UISlider))]
public class UIMusicVolume : MonoBehaviour
{
    UISlider mSlider;

    void Awake()
    {
        mSlider = GetComponent<UISlider>();
        // The slider value is set before the handler is added, so this assignment does not write
        // the volume back.
        mSlider.value = Music.volume;
        EventDelegate.Add(mSlider.onChange, OnChange);
    }

    /// <summary>
    /// Update the music's volume.
    /// </summary>

    void OnChange()
    {
        // UIProgressBar.current is the slider raising this change event.
        Music.volume = UIProgressBar.current.value;
    }
}
