/*
 * Wraps a required UILabel so the map can set a sector's countdown text. The label starts empty
 * and is blanked on despawn, so a pooled timer never shows another sector's value.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity.Map
{
    [RequireComponent(typeof(UILabel))]
    public class SectorCountdownTimer : MonoBehaviour
    {
        private UILabel _label;

        public string text
        {
            get
            {
                return _label.text;
            }
            set
            {
                _label.text = value;
            }
        }

        private void Awake()
        {
            _label = GetComponent<UILabel>();
            _label.text = string.Empty;
        }

        private void OnSpawned()
        {
        }

        private void OnDespawned()
        {
            _label.text = string.Empty;
        }
    }
}
