using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TheInfiniteBlack.Unity
{
    /// <summary>
    /// Displays the total load time of a SectorMap
    /// </summary>
    [RequireComponent(typeof(UILabel))]
    public class MapLoadTime : MonoBehaviour
    {
        /// <summary>
        /// The sector map being loaded
        /// </summary>
        public Map.SectorMap map;
        private UILabel _label;


        /// Unity Messages

        void Awake()
        {
            _label = GetComponent<UILabel>();
        }

        /// <summary>
        /// Rewrites the text every frame while enabled, using the default formatting of
        /// totalLoadTime, so 3.5 shows as "3.5s". map must be assigned.
        /// </summary>
        void Update()
        {
            // Update the load time value
            _label.text = string.Format("{0}s", map.totalLoadTime);
        }
    }
}
