/*
 * Pooled event-log cell wrapping the UILabel entry, which must be assigned, since Awake clears its
 * text directly. Extents are half the label's size.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class EventLogEntryCell : MonoBehaviour, IScrollViewCell
{
    public UILabel entry;

    public int xPadding = 4;

    public Vector3 extents
    {
        get
        {
            return new Vector3(entry.width / 2.0f, entry.height / 2.0f, 0.0f);
        }
    }

    public int fontSize
    {
        get
        {
            return entry.fontSize;
        }
        set
        {
            entry.fontSize = value;
        }
    }

    public void ResetVisuals()
    {
        entry.text = string.Empty;
    }

    void Awake()
    {
        entry.text = string.Empty;
    }
}
