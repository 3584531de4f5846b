using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace TheInfiniteBlack.Unity
{
    /// <summary>
    /// Updates a load progress bar based on the behavior of a SectorMap
    /// </summary>
    [RequireComponent(typeof(UISlider))]
    public class MapLoadProgress : MonoBehaviour
    {
        /// <summary>
        /// The sector map being loaded
        /// </summary>
        public Map.SectorMap map;

        /// <summary>
        /// Tween component which will play when progress = 100%
        /// </summary>
        public UIPlayTween completionTweener;

        /// <summary>
        /// Thumb label associated with progress bar
        /// </summary>
        public UILabel thumbLabel;

        /// <summary>
        /// Screen-wide collider that will define the 
        /// region the player can click to advance to next scene
        /// </summary>
        public BoxCollider screenTouchCollider;

        // Components
        private UISlider _progressBar;

        // Progress Bar Values
        private float _endThumbX;
        /// <summary>
        /// These are captured once in Awake, so moving the label later is not reflected.
        /// </summary>
        private float _startThumbX;
        private float _startThumbY;

        /// Unity Messages

        void Awake()
        {
            // Disable screen collider until load is complete
            if (screenTouchCollider)
                screenTouchCollider.enabled = false;

            _progressBar = GetComponent<UISlider>();
            // thumbLabel must be assigned, or Awake throws here.
            _startThumbY = thumbLabel.transform.localPosition.y;
            _startThumbX = thumbLabel.transform.localPosition.x;
            // The end X mirrors the start X. With displayX = start + end * value = start * (1 -
            // value), a start of -200 gives -200 at 0%, -100 at 50% and 0 at 100%.
            _endThumbX = -_startThumbX;
        }


        /// <summary>
        /// Runs every frame until the load completes, then disables itself. map must be assigned.
        /// </summary>
        void Update()
        {
            // Update the progress value
            _progressBar.value = map.loadProgress;

            float displayX = _startThumbX + (_endThumbX*_progressBar.value);

            // Move the label within the-center of
            // the "filled part" of the progress bar
            thumbLabel.transform.localPosition =
                new Vector3(displayX, _startThumbY, 0);

            // Load is complete
            if (_progressBar.value >= 1f)
            {
                // Enable the screen collider so the player
                // can click to move to the next scene
                if (screenTouchCollider)
                    screenTouchCollider.enabled = true;

                // Do clean-up
                if (completionTweener)
                {
                    // Plays the tween forward. The one-shot finish callback disables this
                    // component afterwards, which stops Update.
                    completionTweener.Play(true);
                    EventDelegate.Add(completionTweener.onFinished,
                        () => enabled = false, true);
                }
                else
                    enabled = false;

            }

        }
    }
}
