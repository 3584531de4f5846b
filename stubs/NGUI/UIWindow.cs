// Stand-in for the NGUI UI toolkit: UIWindow, the example window switcher (one panel shown at a time).
using System.Collections.Generic;

/// <summary>
/// Shows one registered panel at a time and remembers the ones shown before it.
/// </summary>
public static class UIWindow {
    private static readonly List<UIPanel> mWindows = new List<UIPanel>();
    private static readonly List<UIPanel> mHistory = new List<UIPanel>();
    private static UIPanel mActive;

    /// <summary>
    /// Registers a panel. The first panel becomes the shown one; later ones are hidden until
    /// shown.
    /// </summary>
    public static void Add(UIPanel window) {
        if (window == null) {
            return;
        }
        Prune();
        if (!mWindows.Contains(window)) {
            mWindows.Add(window);
        }
        if (mActive == null) {
            mActive = window;
            NGUITools.SetActive(window.gameObject, true);
        } else if (mActive != window) {
            NGUITools.SetActive(window.gameObject, false);
        }
    }

    /// <summary>Hides the shown panel, remembers it, and shows this one.</summary>
    public static void Show(UIPanel window) {
        if (window == null) {
            return;
        }
        Prune();
        if (!mWindows.Contains(window)) {
            mWindows.Add(window);
        }
        if (mActive == window) {
            NGUITools.SetActive(window.gameObject, true);
            return;
        }
        if (mActive != null) {
            mHistory.Add(mActive);
            NGUITools.SetActive(mActive.gameObject, false);
        }
        mActive = window;
        NGUITools.SetActive(window.gameObject, true);
    }

    /// <summary>Hides the shown panel and goes back to the one shown before it, if any.</summary>
    public static void Close() {
        Prune();
        if (mActive != null) {
            NGUITools.SetActive(mActive.gameObject, false);
            mActive = null;
        }
        if (mHistory.Count > 0) {
            mActive = mHistory[mHistory.Count - 1];
            mHistory.RemoveAt(mHistory.Count - 1);
            NGUITools.SetActive(mActive.gameObject, true);
        }
    }

    /// <summary>Forgets panels that were destroyed (for example with their scene).</summary>
    private static void Prune() {
        mWindows.RemoveAll(w => w == null);
        mHistory.RemoveAll(w => w == null);
        if (mActive == null) {
            mActive = null;
        }
    }
}
