/*
 * Inspector helper that also runs in edit mode. Ticking a flag makes the next Update store either
 * the direct child count or the number of UIWidget components on this object and its active
 * descendants. The flag is then cleared, so each tick takes one count.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity.Entities
{
    [ExecuteInEditMode]
    public class ChildCount : MonoBehaviour
    {
        public int transChildCount;
        public int childWidgetCount;
        public bool updateChildCount;
        public bool updateWidgetCount;

        void Update()
        {
            if (updateChildCount)
            {
                transChildCount = transform.childCount;
                updateChildCount = false;
            }
            if (updateWidgetCount)
            {
                childWidgetCount = gameObject.GetComponentsInChildren<UIWidget>().Length;
                updateWidgetCount = false;
            }
        }
    }
}
