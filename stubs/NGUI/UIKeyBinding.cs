// Stand-in for the NGUI UI toolkit: UIKeyBinding.
using UnityEngine;

/// <summary>
/// Binds a key to its object's press and click (the stand-in's input never presses a key).
/// </summary>
public class UIKeyBinding : MonoBehaviour {
    public enum Action {
        PressAndClick,
    }

    public KeyCode keyCode = KeyCode.None;
    public Action action = Action.PressAndClick;
}
