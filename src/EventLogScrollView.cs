/*
 * Event-log scroll view. OnInit builds its collection from historyLimit, purgeSize and
 * stickDuration and takes its prefab from EventLog.Instance. Setting fontSize updates the prefab,
 * cells and infos, then runs a full relayout. Each layout first calls Cleanup, re-measures every
 * entry only when the rounded panel width has changed, and then stacks the entries using padding
 * and cellOffset.
 */
using TheInfiniteBlack.Unity;
using UnityEngine;

public class EventLogScrollView : PooledScrollViewBase<EventLogCellInfo>
{
    private int _fontSize;
    private EventLogEntryCell _prefEntry;

    private int _panelWidth;

    public int stickDuration = 6;
    public int historyLimit = 10;
    public int purgeSize = 5;
    public Vector2 cellOffset = Vector2.zero;

    public int fontSize
    {
        get
        {
            return _fontSize;
        }
        set
        {
            _fontSize = value;

            // The font is applied first so the positions below use the re-measured heights.
            UpdateFontSize();
            ResetPosition();
            UpdateCellPositions();
            InvalidateBounds();
            UpdateVisibleCellData();
            ResetPosition();
        }
    }
    
    private void UpdateFontSize()
    {
        _prefEntry.fontSize = _fontSize;

        var entries = GetComponentsInChildren<EventLogEntryCell>(true);

        for (var i = 0; i < entries.Length; i++)
        {
            entries[i].fontSize = _fontSize;
        }

        if (data == null)
        {
            return;
        }

        foreach (var info in data.values)
        {
            info.UpdateDimensions();
        }
    }

    protected override void UpdateCellPositions()
    {
        (data as EventLogCellInfoCollection).Cleanup();

        var offset = Vector3.zero;
        // _panelWidth starts at 0, so the first layout with a non-zero panel re-measures every
        // entry.
        var dimensionsChanged = _panelWidth != Mathf.RoundToInt(panel.width);
        _panelWidth = Mathf.RoundToInt(panel.width);

        foreach (var info in data.values)
        {
            if (dimensionsChanged)
            {
                info.UpdateDimensions(_panelWidth);
            }

            switch (contentPivot)
            {
                case UIWidget.Pivot.Top:
                    // Top: x is cellPadding.x minus cellOffset.x, and the centre sits half a
                    // height plus cellOffset.y below the offset.
                    info.localPosition = offset - new Vector3(-cellPadding.x + cellOffset.x, info.extents.y + cellOffset.y);
                    offset -= new Vector3(0f, (2f * info.extents.y) + cellPadding.y);
                    break;
                case UIWidget.Pivot.Bottom:
                    // Bottom: e.g. height 20, padding 2 and a zero cellOffset put the first centre
                    // at y 10 and the next offset at 22.
                    info.localPosition = offset + new Vector3(cellPadding.x + cellOffset.x, info.extents.y + cellOffset.y);
                    offset += new Vector3(0f, (2f * info.extents.y) + cellPadding.y);
                    break;
            }
        }
    }

    protected override void OnInit()
    {
        // A new collection is created on each OnInit call.
        data = new EventLogCellInfoCollection(historyLimit, purgeSize, stickDuration);
        _prefEntry = EventLog.Instance.prefEventLogEntry.GetComponent<EventLogEntryCell>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (TibProxy.mySettings == null)
            return;

        // Writes the backing field, so the setter's relayout is skipped here.
        _fontSize = TibProxy.mySettings.Social.eventLogFontSize;

        UpdateFontSize();
    }
}
