/*
 * Debug helper: ticking execute appends text to the list once on the next frame, then clears the
 * flag.
 */
using UnityEngine;

public class UITextListTest : MonoBehaviour
{
    public UITextList list;
    public string text;
    public bool execute;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (execute)
        {
            execute = false;
            list.Add(text);
        }
    }
}
