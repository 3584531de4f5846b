using UnityEngine;

/// <summary>
/// Delegate Object Activation
/// 
/// UnityDelegates cannot use the builtin methods of GameObject, this is a workaround to made them available.
/// </summary>
public class DelegateObjectActivation : MonoBehaviour
{
    /// <summary>
    /// Mirrors whether this component is currently enabled, and is set only by OnEnable and
    /// OnDisable. It is false until the first OnEnable.
    /// </summary>
    bool _isActive;
    
    /// <summary>
    /// Deactivate this game object.
    /// </summary>
    public void Deactivate()
    {
        if (!_isActive) return;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Activate this game object.
    /// </summary>
    public void Activate()
    {
        if (_isActive) return;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Toggle the gameobject's active state.
    /// </summary>
    public void Toggle()
    {
        // Toggle is not guarded and flips based on the tracked flag.
        gameObject.SetActive(!_isActive);
    }
    
    // Properly track _isActive or else it is possible to disable an already disabled object which causes an infinite loop and crashes unity
    void OnEnable () {
        _isActive = true;
    }

    void OnDisable () {
        _isActive = false;
    }
}
