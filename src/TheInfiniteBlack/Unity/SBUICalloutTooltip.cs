/*
 * Animated callout. Show grows the pointer's width from its start length to its end length, and
 * when that finishes, scales the tooltip up. Hide plays the tooltip scale backwards, then the
 * pointer width backwards, then hides both and deactivates the object. Init, run on the first of
 * Show, Start or OnEnable, configures the tweens that Awake adds. ResetTweens rewinds both tweens
 * and clears their finish callbacks before each show and on disable. With autoHide, Update calls
 * Hide once the delay plus showDuration has passed in real time.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity
{
    public class SBUICalloutTooltip : MonoBehaviour
    {
        public UIWidget pointer;
        public UIWidget tooltipRoot;
        public UILabel tooltipLabel;
        public string labelText;

        public int pointerStartLength;
        /// <summary>
        /// Init overwrites this with the pointer's width at that moment.
        /// </summary>
        public int pointerEndLength;

        public Vector3 tooltipStartScale;
        public Vector3 tooltipEndScale;

        public float pointerTransitionDuration;
        public float tooltipTransitionDuration;

        public float showDuration;
        public float showDelay;

        private TweenWidth _pointerTweener;
        private TweenScale _tooltipTweener;

        private bool _isInitialized;
        private bool _isShowing;

        private float _hideTime;

        [ContextMenu("Show Immediate")]
        public void ShowImmediate()
        {
            if (!_isShowing)
            {
                Show(0.0f, false);
                _isShowing = true;
            }
            else
            {
                Hide();
                _isShowing = false;
            }
        }

        public void Show(bool autoHide)
        {
            Show(0.0f, autoHide);
        }

        [ContextMenu("Reset Animation")]
        public void ResetAnimation()
        {
            ResetTweens();
        }

        public void Show(float delay, bool autoHide)
        {
            if (!_isInitialized)
            {
                Init();
            }
            pointer.alpha = 1.0f;
            tooltipRoot.alpha = 1.0f;

            ResetTweens();

            if (autoHide)
            {
                // For example, at time 10 with delay 1 and showDuration 3, Hide runs after time
                // 14.
                _hideTime = RealTime.time + delay + showDuration;
            }
            else
            {
                _hideTime = float.MaxValue;
            }

            // The delay applies only to the pointer; the tooltip waits for the pointer through its
            // finish callback.
            _pointerTweener.delay = delay;
            _pointerTweener.duration = pointerTransitionDuration;
            _tooltipTweener.duration = tooltipTransitionDuration;

            // One-shot, so the callback is removed after it fires once.
            EventDelegate.Add(_pointerTweener.onFinished, _tooltipTweener.PlayForward, true);

            _pointerTweener.PlayForward();

            NGUITools.SetActiveSelf(gameObject, true);
        }

        [ContextMenu("Hide")]
        public void Hide()
        {
            // Tweens are unconfigured before Init, so there is nothing to reverse.
            if (!_isInitialized)
            {
                return;
            }
            EventDelegate.Add(_pointerTweener.onFinished,
                () =>
                {
                    pointer.alpha = 0.0f;
                    tooltipRoot.alpha = 0.0f;
                    NGUITools.SetActiveSelf(gameObject, false);
                },
                true);
            EventDelegate.Add(_tooltipTweener.onFinished, _pointerTweener.PlayReverse, true);

            // Cleared so that the reverse pointer animation starts as soon as the tooltip
            // finishes.
            _pointerTweener.delay = 0.0f;

            _tooltipTweener.PlayReverse();

            // MaxValue stops Update from calling Hide again on every frame.
            _hideTime = float.MaxValue;
        }

        private void Init()
        {
            // Both tweens ignore the time scale, matching the RealTime timing used for auto-hide.
            _pointerTweener.ignoreTimeScale = _tooltipTweener.ignoreTimeScale = true;
            pointer.alpha = tooltipRoot.alpha = 0.0f;
            pointerEndLength = pointer.width;

            ResetTweens();

            _isInitialized = true;
        }

        private void ResetTweens()
        {
            // Pointer
            pointer.width = pointerStartLength;
            _pointerTweener.onFinished.Clear();
            // PlayForward before ResetToBeginning rewinds to the from end even after a reverse
            // play. Disabling then holds the tween until the next Show starts it.
            _pointerTweener.PlayForward();
            _pointerTweener.ResetToBeginning();
            _pointerTweener.enabled = false;
            _pointerTweener.from = pointerStartLength;
            _pointerTweener.to = pointerEndLength;

            // Tooltip
            _tooltipTweener.onFinished.Clear();
            _tooltipTweener.PlayForward();
            _tooltipTweener.ResetToBeginning();
            _tooltipTweener.enabled = false;
            _tooltipTweener.from = tooltipStartScale;
            _tooltipTweener.to = tooltipEndScale;
        }

        void Awake()
        {
            tooltipLabel.text = labelText;

            _pointerTweener = pointer.gameObject.AddComponent<TweenWidth>();
            _tooltipTweener = tooltipRoot.gameObject.AddComponent<TweenScale>();
        }

        void Start()
        {
            if (!_isInitialized)
            {
                Init();
            }
        }

        void OnEnable()
        {
            if (!_isInitialized)
            {
                Init();
            }
        }

        void Update()
        {
            if (_hideTime < RealTime.time)
            {
                Hide();
            }
        }

        void OnDisable()
        {
            // Zero alpha plus rewound tweens means the next enable starts hidden.
            pointer.alpha = 0.0f;
            tooltipRoot.alpha = 0.0f;

            ResetTweens();
        }
    }
}
