/*
 * A debug component holding an output text list and two cell prefabs; its add-cell handler does
 * nothing.
 */
using UnityEngine;

public class UIScrollViewDebugOutput : MonoBehaviour
{
    public UITextList output;
    public Transform prefCell1;
    public Transform prefCell2;

    int cnt;

    public void OnAddNewCell()
    {
    }
}
