/*
 * Forwards NGUI hover or tooltip messages to an SBUIToolTip, depending on which event showOn
 * selects; the other message is ignored. If no tooltip is assigned, Awake looks for one among the
 * children.
 */
using UnityEngine;
using Logger = TheInfiniteBlack.Library.Log;

namespace TheInfiniteBlack.Unity
{
    public class SBUITooltipListener : MonoBehaviour
    {
        public enum ShowEvent
        {
            OnHover,
            OnTooltip,
        }
        #region Public Variables
        public SBUIToolTip toolTip;
        public ShowEvent showOn;
        #endregion

        #region MonoBehaviour

        void Awake()
        {
            if (!toolTip)
            {
                toolTip = GetComponentInChildren<SBUIToolTip>();
            }
        }

        /// <summary>
        /// Handler Method for OnHover -event.
        /// </summary>
        /// <param name="isOver"></param>
        void OnHover(bool isOver)
        {
            // Entering shows the tooltip with no timeout, and leaving hides it.
            if (showOn != ShowEvent.OnHover) { return; }
            
            if (toolTip)
            {
                toolTip.OnTooltip(isOver);
            }
        }

        /// <summary>
        /// Eventhandler for OnTooltip -event.
        /// </summary>
        /// <param name="show"></param>
        void OnTooltip(bool show)
        {
            if (showOn != ShowEvent.OnTooltip) { return; }

            if (toolTip) { toolTip.OnTooltip(show); }
        }
        #endregion
    }
}
