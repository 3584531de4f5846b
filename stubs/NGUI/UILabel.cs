// Stand-in for the NGUI UI toolkit: UILabel, a widget that shows text with colour markup.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Text widget. The text is wrapped to the widget's width on a fixed glyph size (half the font
/// size wide, one font size high per line); with the default overflow the height follows the
/// number of lines.
/// </summary>
public class UILabel : UIWidget {
    public enum Overflow {
        ResizeFreely,
        ResizeHeight,
    }

    [SerializeField] private string mText = string.Empty;
    [SerializeField] private int mFontSize = 16;
    [SerializeField] private Overflow mOverflow = Overflow.ResizeHeight;

    private string mProcessedText;

    /// <summary>How the lines sit in the widget; kept for the caller, the text stand-in does not shift lines.</summary>
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;

    public string text {
        get { return mText; }
        set {
            var v = value ?? string.Empty;
            if (mText != v) {
                mText = v;
                ProcessText();
            }
        }
    }

    public int fontSize {
        get { return mFontSize; }
        set {
            var v = Mathf.Clamp(value, 0, 256);
            if (mFontSize != v) {
                mFontSize = v;
                ProcessText();
            }
        }
    }

    public override int width {
        get { return base.width; }
        set {
            var old = base.width;
            base.width = value;
            if (old != base.width) {
                ProcessText();
            }
        }
    }

    /// <summary>The text wrapped into lines as it is shown; reading it brings the size up to date.</summary>
    public string processedText {
        get {
            if (mProcessedText == null) {
                ProcessText();
            }
            return mProcessedText;
        }
    }

    /// <summary>Width of one glyph in pixels.</summary>
    private float glyphWidth {
        get { return Mathf.Max(1f, mFontSize * 0.5f); }
    }

    /// <summary>Wraps the text and resizes the widget as the overflow asks.</summary>
    public void ProcessText() {
        var lines = new List<string>();
        var paragraphs = (mText ?? string.Empty).Replace("\r\n", "\n").Split('\n');
        if (mOverflow == Overflow.ResizeFreely) {
            lines.AddRange(paragraphs);
        } else {
            var maxChars = Mathf.Max(1, Mathf.FloorToInt(mWidth / glyphWidth));
            foreach (var p in paragraphs) {
                Wrap(p, maxChars, lines);
            }
        }
        mProcessedText = string.Join("\n", lines);

        var lineHeight = Mathf.Max(1, mFontSize);
        if (mOverflow == Overflow.ResizeFreely) {
            var longest = 0;
            foreach (var l in lines) {
                longest = Mathf.Max(longest, NGUIText.StripSymbols(l).Length);
            }
            base.width = Mathf.CeilToInt(longest * glyphWidth);
            height = lines.Count * lineHeight;
        } else if (mOverflow == Overflow.ResizeHeight) {
            height = lines.Count * lineHeight;
        }
    }

    /// <summary>Breaks one paragraph into lines of at most maxChars visible characters.</summary>
    private static void Wrap(string paragraph, int maxChars, List<string> lines) {
        var words = paragraph.Split(' ');
        var line = new StringBuilder();
        var lineLen = 0;
        foreach (var word in words) {
            var w = word;
            var wLen = NGUIText.StripSymbols(w).Length;
            var needed = lineLen == 0 ? wLen : lineLen + 1 + wLen;
            if (needed <= maxChars) {
                if (lineLen > 0 || line.Length > 0) {
                    line.Append(' ');
                }
                line.Append(w);
                lineLen = needed;
                continue;
            }
            if (line.Length > 0) {
                lines.Add(line.ToString());
                line.Length = 0;
                lineLen = 0;
            }
            // A word longer than a whole line is cut.
            while (wLen > maxChars) {
                lines.Add(w.Substring(0, maxChars));
                w = w.Substring(maxChars);
                wLen = NGUIText.StripSymbols(w).Length;
            }
            line.Append(w);
            lineLen = wLen;
        }
        lines.Add(line.ToString());
    }

    /// <summary>Fits the size to the text and rounds the position to whole pixels.</summary>
    public override void MakePixelPerfect() {
        base.MakePixelPerfect();
        ProcessText();
    }
}
