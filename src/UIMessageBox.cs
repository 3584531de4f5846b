/*
 * Keeps the most recently awakened instance in a static field, so the static Show can fill its
 * title and content labels and open its panel.
 */
using UnityEngine;

public class UIMessageBox : MonoBehaviour
{
    public UIPanel panel;

    public UILabel title;

    public UILabel content;

    static UIMessageBox mInst;

    void Awake()
    {
        mInst = this;

    }

    void OnDestroy()
    {
        // Only the registered instance clears the field, so destroying an older copy leaves a
        // newer one in place.
        if (mInst == this) mInst = null;
    }

    /// <summary>
    /// Show the specified message box.
    /// </summary>

    static public void Show(string title, string content)
    {
        // With no live instance, Show does nothing.
        if (mInst != null)
        {
            mInst.title.text = title;
            mInst.content.text = content;
            UIWindow.Show(mInst.panel);
        }
    }
}
