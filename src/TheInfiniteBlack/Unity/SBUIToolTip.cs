/*
 * Animates a tooltip widget open by scaling it from startScale to endScale, and closes it by
 * playing the same tween in reverse. Show resets the widget through Activate and plays the tween;
 * for auto-hide it also sets a time that Update checks before calling Hide. Hide plays the tween
 * backward and schedules Deactivate once, which collapses and hides the widget when the reverse
 * ends. Enabling the object shows the tooltip once with auto-hide, while OnTooltip shows it with
 * no timeout until it is asked to hide.
 */
using Spellbook.Unity.SBUI;

using UnityEngine;
using Logger = TheInfiniteBlack.Library.Log;

namespace TheInfiniteBlack.Unity
{
    [RequireComponent(typeof(UIWidget))]
    public class SBUIToolTip : MonoBehaviour
    {
        #region Public Members
        /// <summary>
        /// The time it takes to animate in the tooltip
        /// </summary>
        public float transitionDuration = 0.5f;
        
        /// <summary>
        /// The time the tooltip is displayed after the transition
        /// </summary>
        public float showDuration = 2.0f;

        /// <summary>
        /// The starting scale of the tooltip
        /// </summary>
        public Vector3 startScale = new Vector3(1, 0, 1);

        /// <summary>
        /// The end scale of the tooltip after animating
        /// </summary>
        public Vector3 endScale = new Vector3(1, 1, 1);
        #endregion

        #region Public Members
        public UILabel label;
        public string text;
        public float startDelay;
        #endregion

        #region Protected Members
        protected UIWidget mWidget;
        protected TweenScale mTweener;
        /// <summary>
        /// float.MaxValue means no auto-hide is pending.
        /// </summary>
        protected float mHideTime = float.MaxValue;
        #endregion
        #region Private members
        bool _isInitialized;
        #endregion
        #region Methods
        public void Show( float delay, bool autoHide )
        {
            Activate();
            mTweener.delay = delay;
            // The hide time counts startDelay, not the delay argument. With startDelay 0,
            // transition 0.5 and show 2, Hide runs 2.5 seconds from now, measured in real time.
            if (autoHide) { mHideTime = RealTime.time + startDelay + transitionDuration + showDuration; }
            mTweener.PlayForward();
        }

        public void ShowOnHover()
        {
            Show(0, false);
        }

        public void Hide()
        {
            // Resetting the time first stops Update from calling Hide again on every frame.
            mHideTime = float.MaxValue;
            // The final true argument makes Deactivate fire once, after the reverse play finishes.
            EventDelegate.Add(mTweener.onFinished, Deactivate, true);
            mTweener.PlayReverse();
        }

        private void Deactivate()
        {
            mTweener.enabled = false;
            mWidget.transform.localScale = startScale;
            mWidget.alpha = 0;
        }

        private void Activate()
        {
            // Each show starts from the collapsed scale so the tween always grows from startScale,
            // and drops a hide's pending Deactivate so it does not end this show.
            EventDelegate.Remove(mTweener.onFinished, Deactivate);
            mWidget.transform.localScale = startScale;
            mWidget.alpha = 1f;
            mTweener.enabled = false;
        }
        #endregion

        #region EventHandlers
        public void OnTooltip(bool show)
        {
            if (show)
            {
                Show(0, false);
                return;
            }
            Hide();
        }
        #endregion

        #region MonoBehaviour
        private void Init()
        {
            mTweener.duration = transitionDuration;
            label.text = text;
            // Unscaled time keeps the animation running when the game's time scale is changed or
            // set to zero.
            mTweener.ignoreTimeScale = true;
            mTweener.from = startScale;
            mTweener.to = endScale;
            mTweener.enabled = false;
            mWidget.alpha = 0;
            mWidget.transform.localScale = startScale;
            _isInitialized = true;

        }

        private void Awake()
        {
            mWidget = GetComponent<UIWidget>();
            if (!label) { label = GetComponentInChildren<UILabel>(); }
            // The tween is created here and configured in Init.
            mTweener = gameObject.AddComponent<TweenScale>();
        }

        // Use this for initialization
        void Start()
        {
            if (!_isInitialized) Init();
        }

        void OnEnable()
        {
            // Unity calls OnEnable before Start, so the first enable is where Init runs.
            if (!_isInitialized) { Init(); }
            Show(startDelay, true);
        }

        void OnDisable()
        {
            // Pending callbacks are dropped, and playing forward then resetting leaves the tween
            // at its start before the widget is collapsed.
            mTweener.onFinished.Clear();
            mTweener.PlayForward();
            mTweener.ResetToBeginning();
            Deactivate();
        }

        void Update()
        {
            // Real time matches both the unscaled tween and the hide time set in Show.
            if (RealTime.time > mHideTime) Hide();
        }
        #endregion
    }
}
