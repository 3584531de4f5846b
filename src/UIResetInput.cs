/*
 * Empties the linked input's value when this object is clicked.
 */
using UnityEngine;

public class UIResetInput : MonoBehaviour
{
    public UIInput input;
    void OnClick()
    {
        input.value = string.Empty;
    }
}
