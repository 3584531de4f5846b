/*
 * Chat scroll view using pooled paragraph cells. A font change is pushed to the prefab, to every
 * existing cell and to every cell info, which re-measures, and then the positions are reset.
 * Layout re-wraps each paragraph to the panel width and stacks them from the pivot. While the view
 * is moving or pressed it uses the base update; otherwise it rebuilds positions from scratch.
 * OnInit takes the prefab from the ChatDialog above this object, so the view must sit under one.
 */
using TheInfiniteBlack.Unity;
using UnityEngine;

public class ChatScrollView : PooledScrollViewBase<ChatParagraphCellInfo>
{
    public UIToggle scrollLockToggle;

    ChatParagraphCell _prefParagraph;

    int _paragraphFontSize;

    public int paragraphFontSize
    {
        get
        {
            return _paragraphFontSize;   
        }
        set
        {
            // The same value is ignored. Start still calls UpdateFontSize directly afterwards.
            if (value == _paragraphFontSize)
            {
                return;
            }

            _paragraphFontSize = value;

            UpdateFontSize();
        }
    }

    [ContextMenu("UpdateFontSize")]
    public void UpdateFontSize()
    {
        // The prefab gets the size too, since infos with no attached cell measure their text with
        // the prefab's label.
        _prefParagraph.fontSize = _paragraphFontSize;

        // The true argument includes inactive pooled cells.
        var paragraphTexts = GetComponentsInChildren<ChatParagraphCell>(true);

        for (var i = 0; i < paragraphTexts.Length; i++)
        {
            paragraphTexts[i].fontSize = _paragraphFontSize;
        }

        if (data == null)
        {
            return;
        }

        foreach (var info in data.values)
        {
            info.UpdateDimensions();
        }

        OnResetCellPositions();
    }

    protected override void OnUpdateCellPositions()
    {
        // While dragging or coasting, a full relayout is skipped and only the base positioning
        // runs.
        if(isMoving || mPressed)
        {
            base.OnUpdateCellPositions();
            UpdatePosition();
        }
        else
        {
        	// NOTE: The data needs to be bottom-up, but we have to position it top-down for proper mRdgrid positioning
            ResetPosition();
            UpdateCellPositions();
            InvalidateBounds();
            UpdateVisibleCellData();
            ResetPosition();
        }
    }

    protected override void UpdateCellPositions()
    {
        var offset = Vector3.zero;
        var corners = panel.localCorners;
        
        foreach (var paragraph in data.values)
        {
            // Each paragraph is re-wrapped to the rounded panel width, e.g. 412.6 becomes 413.
            // Unchanged widths return at once.
            paragraph.UpdateAvaliableWidth(Mathf.RoundToInt(panel.width));

            switch (contentPivot)
            {
                case UIWidget.Pivot.Top:
                    // Top: the centre sits half a height below the offset, and the offset then
                    // moves down by height plus padding. e.g. height 40 and padding 4 give a
                    // centre at -20 and a next offset of -44.
                    paragraph.localPosition = offset - new Vector3(0f, paragraph.extents.y);
                    offset -= new Vector3(0f, (2f * paragraph.extents.y) + cellPadding.y);
                    break;
                case UIWidget.Pivot.Bottom:
                    paragraph.localPosition = offset + new Vector3(0f, paragraph.extents.y);
                    offset += new Vector3(0f, (2f * paragraph.extents.y) + cellPadding.y);
                    break;
                case UIWidget.Pivot.BottomLeft:
                    // BottomLeft also sets x so the cell's left edge meets the panel's left
                    // corner.
                    offset.x = corners[0].x + paragraph.extents.x;
                    paragraph.localPosition = offset + new Vector3(0f, paragraph.extents.y);
                    offset += new Vector3(0f, (2f * paragraph.extents.y) + cellPadding.y);
                    break;
            }
        }
    }

    protected override void OnInit()
    {
        // Needs a ChatDialog among the parents to find the paragraph prefab.
        var chatDialog = NGUITools.FindInParents<ChatDialog>(gameObject);
        _prefParagraph = chatDialog.prefParagraph.GetComponent<ChatParagraphCell>();
    }

    protected override void Start()
    {
        base.Start();

        // Before settings are loaded, the font size stays as it is.
        if(TibProxy.mySettings == null)
            return;

        paragraphFontSize = TibProxy.mySettings.Social.chatFontSize;

        UpdateFontSize();
    }
}
