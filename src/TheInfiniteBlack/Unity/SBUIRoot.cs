/*
 * A UIRoot that adds only a public managedScale flag, false by default.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity
{
    public class SBUIRoot : UIRoot
    {
        public bool managedScale = false;
    }
}
