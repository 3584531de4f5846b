/*
 * A pooled button cell for one player directory row, drawn either as an ordinary row or as a
 * heading. The isHead flag switches between the normal background and the optional head background
 * and decoration. SetSpriteDepth stacks the sprites around a base depth. ResetVisuals clears the
 * text, heading style and click handlers before reuse, and despawning clears the handlers and
 * heading style.
 */
using Spellbook.Unity.SBUI;
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class PlayerDirectoryEntryCell : SBUIButton, IScrollViewCell
{
    public enum BackgroundType
    {
        Default,
        ListHead,
        ListTail
    }

    public UILabel label;
    public UISprite background;
    public UISprite headBackground;
    public UISprite listHeadDecoration;

    bool _isHead;
    UIWidget _widget;
    SBUIButton _button;

    public bool isHead
    {
        get { return _isHead; }
        set
        {
            _isHead = value;
            // For heads, the normal background stays on only when no head background is assigned,
            // so a heading always has a background.
            background.enabled = !_isHead || !headBackground;
            if (headBackground)
                headBackground.enabled = _isHead;
            if (listHeadDecoration)
                listHeadDecoration.enabled = _isHead;
        }
    }

    /// <summary>
    /// From back to front the depths are: head background at base-1, background at base, decoration
    /// at base+1 and label at base+2. With a base of 10, the label sits at 12.
    /// </summary>
    public void SetSpriteDepth(int baseDepth)
    {
        if (headBackground)
        {
            headBackground.depth = baseDepth - 1;
        }

        background.depth = baseDepth;
        if (listHeadDecoration)
        {
            listHeadDecoration.depth = baseDepth + 1;
        }
        label.depth = baseDepth + 2;
    }

    public Vector3 extents
    {
        get
        {
            // The widget is looked up lazily so that extents also works before OnInit runs, for
            // example when it is read from the prefab.
            if (!_widget)
            {
                _widget = GetComponent<UIWidget>();
            }

            return new Vector3(_widget.width / 2f, _widget.height / 2f, 0f);
        }
    }

    public void ResetVisuals()
    {
        label.text = string.Empty;
        isHead = false;
        onClick.Clear();
        onLongPress.Clear();
    }

    protected override void OnInit()
    {
        base.OnInit();
        _widget = GetComponent<UIWidget>();
        _button = GetComponent<SBUIButton>();
    }

    /// <summary>
    /// Dragging cancels the pending press, so scrolling the list does not also count as a tap on
    /// the row.
    /// </summary>
    protected virtual void OnDrag()
    {
        CancelPress();
    }

    void OnDespawned()
    {
        onClick.Clear();
        onLongPress.Clear();
        isHead = false;
    }
}
