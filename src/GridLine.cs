/*
 * Builds and repositions the number labels along one grid line of the sector map. X lines spread
 * their labels to the right and Y lines spread them downward. BuildLine must run first, because it
 * fills the text list that characterSize, ShowFull and ShowHalf all walk. SetViewDetailLevel then
 * switches between two views: Full shows every label at its normal spacing, and Half keeps only
 * even-indexed labels, shifted, on even-numbered lines. The line number that BuildLine stores
 * decides whether a line stays visible in Half detail.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridLine : MonoBehaviour
{
    public enum ViewDetail
    {
        Full,
        Half
    }

    public enum LineAxis
    {
        X,
        Y,
    }

    public GameObject prefText;
    public LineRenderer lineRenderer;
    public LineAxis axis;
    /// <summary>
    /// Converts a count of cells into local units. It must be set before BuildLine, because every
    /// label position is computed from it.
    /// </summary>
    public float cellSizeFactor;
    public List<TextMesh> text;

    [SerializeField]
    public int _lineNumber;

    public float characterSize
    {
        set
        {
            foreach(TextMesh mesh in text)
            {
                mesh.characterSize = value;
            }
        }
    }

    public float lineWidth
    {
        set
        {
            // Nothing is resized while the renderer is disabled.
            if (!lineRenderer.enabled)
            {
                return;
            }
            lineRenderer.SetWidth(value, value);
        }
    }

    [ContextMenu("BuildLine")]
    public void BuildLine(int lineNumber, string label)
    {
        _lineNumber = lineNumber;
        text.Clear();
        switch (axis)
        {
            case LineAxis.X:
                for (int i = 1; i < 16; i++)
                {
                    GameObject o = NGUITools.AddChild(gameObject, prefText);
                    o.name = string.Format("{0}", i * 5);
                    TextMesh t = o.GetComponent<TextMesh>();
                    t.text = label;
                    float shift = cellSizeFactor * (5.0f * i - 1.0f);
                    o.transform.localPosition = new Vector3(shift - cellSizeFactor * 2.5f, 0.0f, 0.0f);
                    text.Add(t);
                }
                break;
            case LineAxis.Y:
                for (int i = 1; i < 16; i++)
                {
                    GameObject o = NGUITools.AddChild(gameObject, prefText);
                    o.name = string.Format("{0}", i * 5);
                    TextMesh t = o.GetComponent<TextMesh>();
                    t.text = label;
                    float shift = cellSizeFactor * (5.0f * i - 1.0f);
                    // The offset is negated so that Y labels run downward from the line's origin.
                    o.transform.localPosition = new Vector3(0.0f, -(shift - cellSizeFactor * 2.5f), 0.0f);
                    text.Add(t);
                }
                break;
        }
    }

    public void SetViewDetailLevel(ViewDetail targetLevel)
    {
        switch (targetLevel)
        {
            case ViewDetail.Full:
                ShowFull();
                break;

            case ViewDetail.Half:
                ShowHalf();
                break;
        }
    }

    /// <summary>
    /// Reactivates the line and re-enables every label renderer, undoing anything ShowHalf hid. It
    /// recomputes the same positions BuildLine used; index i here matches BuildLine's i+1.
    /// </summary>
    void ShowFull()
    {
        gameObject.SetActive(true);
        for (int i = 0; i < text.Count; i++)
        {
            float shift = cellSizeFactor * ((i + 1) * 5 - 1);
            text[i].GetComponent<Renderer>().enabled = true;
            switch (axis)
            {
                case LineAxis.X:

                    text[i].transform.localPosition = new Vector3(shift - cellSizeFactor * 2.5f, 0.0f, 0.0f);
                    break;

                case LineAxis.Y:
                    text[i].transform.localPosition = new Vector3(0.0f, -(shift - cellSizeFactor * 2.5f), 0.0f);
                    break;
            }
        }
    }

    void ShowHalf()
    {
        // In Half detail, odd line numbers (5, 15, 25, ...) disappear entirely.
        if (_lineNumber % 2 != 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < text.Count; i++)
            {
                // Keeps indices 0, 2, 4, ..., which are labels 5, 15, 25, .... It moves them three
                // cells further along: with cellSizeFactor 2, i=0 gives shift 8 and x=8+1=9,
                // instead of 3 in Full detail.
                if (i % 2 == 0)
                {
                    float shift = cellSizeFactor * ((i + 1) * 5 - 1);
                    switch (axis)
                    {
                        case LineAxis.X:
                            text[i].transform.localPosition = new Vector3(shift + cellSizeFactor * 0.5f, 0.0f, 0.0f);
                            break;

                        case LineAxis.Y:
                            text[i].transform.localPosition = new Vector3(0.0f, -(shift + cellSizeFactor * 0.5f), 0.0f);
                            break;
                    }
                }
                else
                {
                    // Only the renderer is disabled, not the object, so ShowFull can bring the
                    // label back by re-enabling it.
                    text[i].GetComponent<Renderer>().enabled = false;
                }
            }
        }
    }
}
