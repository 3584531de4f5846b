/*
 * Shows the localized "Build" text followed by the static buildID on this label each time the
 * object is enabled.
 */
using UnityEngine;


[RequireComponent(typeof(UILabel))]
public class UIVersion : MonoBehaviour
{
    public static int buildID = 100;

	void OnEnable ()
    {
        UILabel label = GetComponent<UILabel>();
        label.text = string.Format("{0} {1}", Localization.Get("Build"), buildID);
    }
}
