// Stand-in for the Unity engine's built-in UI: the input field the code reads.
namespace UnityEngine.UI {
    /// <summary>A text input: its text, and whether the user may edit it.</summary>
    public class InputField : MonoBehaviour {
        public string text = "";
        public bool readOnly;
    }
}
