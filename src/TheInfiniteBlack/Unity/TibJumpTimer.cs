/*
 * Shows the remaining Earth jump time in seconds while that timer runs, and hides the label
 * otherwise. The isJumping setter acts only on changes: turning it on enables the label, and
 * turning it off disables the label and blanks its text.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity
{
    [RequireComponent(typeof(UILabel))]
    public class TibJumpTimer: MonoBehaviour
    {
        private UILabel _label;
        private bool _isJumping;

        void Awake()
        {
            _label = GetComponent<UILabel>();
            // Setting the field to true and then the property to false forces a change, so the
            // label starts disabled and empty.
            _isJumping = true;
            isJumping = false;
        }

        private bool isJumping
        {
            get { return _isJumping; }
            set
            {
                if (_isJumping == value)
                {
                    return;
                }

                _isJumping = value;
                if (_isJumping)
                {
                    if (!_label.enabled)
                    {
                        _label.enabled = true;
                    }
                }
                else
                {
                    if (_label.enabled)
                    {
                        _label.enabled = false;
                    }
                    _label.text = string.Empty;
                }
            }
        }

        void Update()
        {
            if (TibProxy.gameState == null)
            {
                return;
            }
            isJumping = !TibProxy.gameState.EarthJumpTime.IsFinished;

            if (isJumping)
            {
                // The cast truncates: 7.9 seconds shows as 07, and 123 shows as 123. The text is
                // reassigned only when it differs.
                string seconds = string.Format("{0:D2}", (int)TibProxy.gameState.EarthJumpTime.RemainingSeconds);
                if (!_label.text.Equals(seconds))
                {
                    _label.text = seconds;
                }
            }
        }
    }
}
