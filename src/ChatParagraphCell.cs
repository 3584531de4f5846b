/*
 * Pooled chat cell wrapping one UILabel. Its extents are half the label's size, e.g. 200×40 gives
 * (100, 20, 0), and fontSize passes straight through to the label.
 */
using UnityEngine;

public class ChatParagraphCell : MonoBehaviour, IScrollViewCell
{
    public UILabel paragraph;
    public int xPadding = 4;

    public Vector3 extents
    {
        get
        {
            return new Vector3(paragraph.width / 2.0f, paragraph.height / 2.0f, 0.0f);
        }
    }

    public int fontSize
    {
        get
        {
            return paragraph.fontSize;
        }
        set
        {
            paragraph.fontSize = value;
        }
    }

    public void ResetVisuals()
    {
        paragraph.text = string.Empty;
    }

    void Awake()
    {
        // Falls back to a UILabel on the same GameObject when none is assigned.
        if (!paragraph)
        {
            paragraph = GetComponent<UILabel>();
        }
        ResetVisuals();
    }
}
