/*
 * Movement button for jumps and courses. Each frame it reads the follow target, course state and
 * move cooldown, then sets the border colour, background colour and label text. A short tap pauses
 * or resumes a plotted course, or shows an alert when there is no course. Holding past half a
 * second opens the waypoints dialog, triggered from Update without waiting for release. While the
 * button is held, map control events are switched off and are restored on release.
 */
using UnityEngine;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.UI;

namespace TheInfiniteBlack.Unity
{
    public class MovementButton : MonoBehaviour
    {
        /// <summary>
        /// Measured with RealTime.time, so the game's time scale does not stretch it.
        /// </summary>
        const float _longPressDelay = 0.5f;

        public UILabel buttonLabel;

        public UISprite borderSprite;
        public UISprite backgroundSprite;

        public string jumpReadyText;
        public string jumpReadyCourseSetText;
        public string followModeText;
        public string courseNeededText;

        public Color normalBackground;
        public Color normalLight;
        public Color normalDark;

        public Color coursePlottedLight;
        public Color coursePlottedDark;

        public Color followingLight;
        public Color followingDark;

        /// <summary>
        /// Applied once in Awake to copies of the colours, so later changes here do not show.
        /// </summary>
        public float backgroundAlpha;

        private bool _isJumpReady;
        private bool _isPaused;
        private bool _isFollowing;
        private bool _isCourseSet;

        private Color _alphaNormalBackground;
        private Color _alphaNormalLight;
        private Color _alphaNormalDark;

        private Color _alphaCoursePlottedLight;
        private Color _alphaCoursePlottedDark;

        private Color _alphaFollowingLight;
        private Color _alphaFollowingDark;

        private string _buttonText;

        private float _pressStart;
        private bool _isPressed;

        /// <summary>
        /// Keeps the red, green and blue parts and replaces alpha with backgroundAlpha.
        /// </summary>
        private Color AlphaColor(Color color)
        {
            return new Color(color.r, color.g, color.b, backgroundAlpha);
        }

        private void UpdateState()
        {
            _isFollowing = TibProxy.gameState.MyFollowTarget != null ? true : false;
            _isPaused = TibProxy.gameState.Course.Paused;
            _isJumpReady = TibProxy.gameState.MoveCooldown.IsFinished;
            _isCourseSet = TibProxy.gameState.Course.Count > 0;
            // The cooldown's text, shown whenever the jump is not ready.
            _buttonText = TibProxy.gameState.MoveCooldown.ToString();
        }

        private void SetColors()
        {
            // Follow mode wins over a course, and a course wins over the plain state. Each branch
            // returns, so only one look is applied.
            if (_isFollowing)
            {
                borderSprite.color = (_isJumpReady ? followingLight : followingDark);
                backgroundSprite.color = (_isJumpReady ? _alphaFollowingLight : _alphaFollowingDark);
                buttonLabel.text = (_isJumpReady ? followModeText : _buttonText);
                return;
            }

            if (_isCourseSet)
            {
                // A paused course shows coursePlottedDark when the jump is ready and
                // coursePlottedLight while it cools down, over the normal background.
                if (_isPaused)
                {
                    buttonLabel.text = (_isJumpReady ? jumpReadyCourseSetText : _buttonText);
                    borderSprite.color = (_isJumpReady ? coursePlottedDark : coursePlottedLight);
                    backgroundSprite.color = _alphaNormalBackground;
                }
                else
                {
                    // A running course always shows the countdown with dark colours.
                    buttonLabel.text = _buttonText;
                    borderSprite.color = coursePlottedDark;
                    backgroundSprite.color = _alphaCoursePlottedDark;
                }
                return;
            }

            borderSprite.color = _isJumpReady ? normalLight : normalDark;
            backgroundSprite.color = _alphaNormalBackground;
            buttonLabel.text = _isJumpReady ? jumpReadyText : _buttonText;
        }

        private void OnPress(bool isPressed)
        {
            if (TibProxy.gameState == null)
            {
                return;
            }

            // Press and release arrive here through NGUI's OnPress message, or from Update for a
            // long press.
            if (isPressed)
            {
                if (null != PreInstantiatedSingleton<SectorMap>.Instance)
                {
                    PreInstantiatedSingleton<SectorMap>.Instance.controller.mapControlEventsEnabled = false;
                }
                _isPressed = true;
                _pressStart = RealTime.time;
            }
            else if (_isPressed)
            {
                _isPressed = false;
                if (null != PreInstantiatedSingleton<SectorMap>.Instance)
                {
                    PreInstantiatedSingleton<SectorMap>.Instance.controller.mapControlEventsEnabled = true;
                }

                // A hold is released here by Update, so the finger lifting later finds the button
                // no longer pressed and does nothing.
                if ((RealTime.time - _pressStart) > _longPressDelay)
                {
                    DialogManager.ShowDialog<WaypointsDialog>();

                    _pressStart = float.MinValue;
                }
                else
                {
                    _pressStart = float.MinValue;
                    CourseController course = TibProxy.gameState.Course;
                    bool hasCourse = course.Count > 0;
                    // A tap toggles pause on an existing course.
                    if (hasCourse)
                    {
                        if (course.Paused)
                        {
                            course.Resume();
                        }
                        else
                        {
                            course.Pause();
                        }
                    }
                    else
                    {
                        TibProxy.gameState.ShowAlert(courseNeededText);
                    }
                }
            }
        }

        void Awake()
        {
            _alphaNormalBackground = AlphaColor(normalBackground);
            _alphaNormalLight = AlphaColor(normalLight);
            _alphaNormalDark = AlphaColor(normalDark);

            _alphaCoursePlottedLight = AlphaColor(coursePlottedLight);
            _alphaCoursePlottedDark = AlphaColor(coursePlottedDark);

            _alphaFollowingDark = AlphaColor(followingDark);
            _alphaFollowingLight = AlphaColor(followingLight);
        }

        void Update()
        {
            if (TibProxy.gameState == null)
            {
                return;
            }

            // For example, a press at 10.0 triggers this at the first frame after 10.5, which
            // opens the waypoints dialog.
            if (_isPressed && (RealTime.time - _pressStart) > _longPressDelay)
            {
                OnPress(false);
            }
            // State is refreshed after press handling, so a pause or resume shows in the same
            // frame.
            UpdateState();
            SetColors();
        }
    }
}
