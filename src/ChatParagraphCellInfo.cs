/*
 * Holds one game event as a chat line whose NGUI markup is built once, at construction. Its size
 * is measured by laying the text out in a label: the attached cell's label if there is one,
 * otherwise the prefab's label, which is put back afterwards. The width and height setters keep
 * extents at half the size, and SetVisuals copies text, size and position onto whichever pooled
 * cell is attached.
 */
using System.Text;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client.Events;
using UnityEngine;

public class ChatParagraphCellInfo : ScrollViewCellInfoBase<GameEventArgs, ChatParagraphCell>
{
    readonly string _formattedText;

    Vector3 _extents;
    int _width;
    int _height;

    public ChatParagraphCellInfo(Transform prefab, GameEventArgs e, int initialWidth) 
        : base(prefab, e)
    {
        _formattedText = GetFormattedText(e);
        UpdateDimensions(initialWidth);
    }

    public override Vector3 extents
    {
        get
        {
            return _extents;
        }
    }

    public string formattedText
    {
        get
        {
            return _formattedText;
        }
    }

    public int width 
    {
        set
        {
            // Extents change only when the value actually changes.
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

    protected override void SetVisuals(ChatParagraphCell cell)
    {
        cell.paragraph.text = formattedText;
        cell.paragraph.width = width;
        cell.paragraph.height = height;
        cell.transform.localPosition = localPosition;
    }

    public void UpdateAvaliableWidth(int avaliableWidth)
    {
        // Skips re-measuring when the available width is unchanged.
        if (avaliableWidth == width)
        {
            return;
        }

        UpdateDimensions(avaliableWidth);
    }

    public void UpdateFontSize(int newFontSize)
    {
        if(mCellInstance)
        {
            mCellInstance.fontSize = newFontSize;
        }
        // Re-measures at the current width so the height follows the new font size.
        UpdateDimensions(width);
    }

    public void UpdateDimensions()
    {
        UpdateDimensions(width);
    }

    public void UpdateDimensions(int pWidth)
    {
        // Without an attached cell, the prefab's label is borrowed for measuring.
        var cell = mCellInstance ?? cellPrefab.GetComponent<ChatParagraphCell>();
        var oldWidth = cell.paragraph.width;
        
        cell.paragraph.width = pWidth;
        cell.paragraph.text = formattedText;

        // Reading processedText makes the label process the new text, so the height read below
        // matches the wrapped lines.
        var processedText = cell.paragraph.processedText;
        
        width = cell.paragraph.width;
        height = cell.paragraph.height;
        
        if (mCellInstance == null)
        {
            // Restores the prefab label's width and clears its text, so the borrowed prefab keeps
            // its earlier state.
            cell.paragraph.width = oldWidth;
            cell.paragraph.text = string.Empty;
        }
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
