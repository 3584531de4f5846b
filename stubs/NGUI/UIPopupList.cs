// Stand-in for the NGUI UI toolkit: UIPopupList.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A drop-down list of items; choosing one sets value and runs onChange with UIPopupList.current set.
/// </summary>
public class UIPopupList : MonoBehaviour {
    /// <summary>The list whose onChange is running.</summary>
    public static UIPopupList current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string mValue;

    public string value {
        get { return mValue; }
        set {
            mValue = value;
            var previous = current;
            current = this;
            try {
                EventDelegate.Execute(onChange);
            } finally {
                current = previous;
            }
        }
    }
}
