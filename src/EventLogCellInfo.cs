/*
 * Holds one event-log entry as NGUI markup built once, plus a sticky flag. The flag is true only
 * for chat events of type Universe, Server, Corp, Alliance, Sector, Private or Notice.
 * EventLogCellInfoCollection pins a sticky entry for a while before it joins the history. Size is
 * measured by laying the text out in the attached cell's label or the prefab's, with the width
 * recorded as the requested width.
 */
using System;
using System.Text;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client.Events;
using UnityEngine;

public class EventLogCellInfo : ScrollViewCellInfoBase<GameEventArgs, EventLogEntryCell>
{
    Vector3 _extents;
    int _width;
    int _height;

    readonly string _formattedText;

    public bool isSticky
    {
        get;
        private set;
    }

    public EventLogCellInfo(Transform prefab, GameEventArgs data, int initialWidth) : base(prefab, data)
    {
        _formattedText = GetFormattedText(data);

        // Non-chat events, and chat that isn't ChatEventArgs, keep the default false.
        if (mCellData.EventType == GameEventType.Chat)
        {
            var chatData = mCellData as ChatEventArgs;
            isSticky = false;
            if (chatData != null)
            {
                isSticky = chatData.Type == ChatType.Universe || chatData.Type == ChatType.Server || chatData.Type == ChatType.Corp 
                        || chatData.Type == ChatType.Alliance || chatData.Type == ChatType.Sector || chatData.Type == ChatType.Private 
                        || chatData.Type == ChatType.Notice;
            }
        }
        UpdateDimensions(initialWidth);
    }
    
    public override Vector3 extents
    {
        get
        {
            return _extents;
        }
    }

    public int width
    {
        set
        {
            if (_width == value)
                return;

            _width = value;
            _extents.x = _width / 2.0f;
        }
        get
        {
            return _width;
        }
    }
    
    public int height
    {
        set
        {
            if (_height == value)
                return;

            _height = value;
            _extents.y = _height / 2.0f;
        }
        get
        {
            return _height;
        }
    }
    
    public void UpdateDimensions()
    {
        UpdateDimensions(width);
    }

    public void UpdateDimensions(int pWidth)
    {
        var cell = mCellInstance ?? cellPrefab.GetComponent<EventLogEntryCell>();
        
        cell.entry.width = pWidth;
        cell.entry.text = _formattedText;

        // Reading processedText makes the label process the new text, so the height read below
        // matches the wrapped lines.
        var processedText = cell.entry.processedText;

        width = pWidth;
        height = cell.entry.height;
        
        // When the prefab was borrowed, its text is cleared afterwards.
        if (mCellInstance == null)
        {
            cell.entry.text = string.Empty;
        }
    }
    
    protected override void SetVisuals(EventLogEntryCell cell)
    {
        cell.entry.text = _formattedText;
        cell.entry.width = width;
        cell.entry.height = height;
        cell.transform.localPosition = localPosition;
    }

    private static string GetFormattedText(GameEventArgs e)
    {
        var stringBuilder = new StringBuilder(256);
        e.AppendText(stringBuilder);

        Markup.GetNGUI(stringBuilder);
        // Closes three colour levels and bold, italic, underline and strike, so markup left open
        // by the event text doesn't carry on.
        stringBuilder.Append("[-][-][-][/b][/i][/u][/s]");

        return stringBuilder.ToString();
    }
}
