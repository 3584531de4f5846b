/*
 * Applies the shared UserInterfaceScaler value to this transform. The transform is registered with
 * the scaler in Awake if the component starts enabled, and removed on destroy. On each enable the
 * scaler value becomes the local scale. When scaleAllContent is off, the listed roots are
 * counter-scaled so they stay at native size.
 */
using UnityEngine;
using TheInfiniteBlack.Unity;
using AdvancedInspector;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    [AdvancedInspector]
    public class ScalableUserInterfaceTransform : MonoBehaviour
    {
        [Inspect(0)]
        public bool scaleAllContent = true;

        [Expandable(false), Inspect(1, MethodName="ShowContentRootsArray")]
        public Transform[] unscaledContentRoots;

        /// <summary>
        /// Named by the Inspect attribute, which uses it to show the roots array only while
        /// scaleAllContent is off.
        /// </summary>
        private bool ShowContentRootsArray()
        {
            return !this.scaleAllContent;
        }

        private void Awake()
        {
            if (enabled)
            {
                UserInterfaceScaler.Add(transform);
            }
        }

        private void OnEnable()
        {
            transform.localScale = UserInterfaceScaler.value;

            if (scaleAllContent) { return; }

            Vector3 scaleFactor;

            // Only the x component is tested. For example, a scaler value of 0.5 gives the roots a
            // scale of 2, so their net scale is 1. At 1 or above, the roots are reset to one and
            // scale with the parent.
            if (UserInterfaceScaler.value.x < 1)
            {
                scaleFactor = new Vector3(
                    1f / UserInterfaceScaler.value.x,
                    1f / UserInterfaceScaler.value.y,
                    1f / UserInterfaceScaler.value.z);
            }
            else
            {
                scaleFactor = Vector3.one;
            }

            for (int i = 0; i < unscaledContentRoots.Length; i++)
            {
                // Empty array slots are skipped.
                if (unscaledContentRoots[i] == null) { continue; }

                unscaledContentRoots[i].localScale = scaleFactor;
            }
        }

        private void OnDestroy()
        {
            UserInterfaceScaler.Remove(transform);
        }
    }
}
