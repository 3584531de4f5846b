using TheInfiniteBlack.Library.Client;
using UnityEngine;

namespace TheInfiniteBlack.Unity
{
    /// <summary>
    /// Copies the game state's attack, follow, course and harvest status into their floating lines
    /// each frame while logged in.
    /// </summary>
    public class FloatingStatusTextController : MonoBehaviour
    {
        #region Public Fields
        public UIGrid statusTextRoot;

        public UITable statusTextTable;

        /// <summary>
        /// Displays the status of an attack between the local player's ship and a remote target
        /// </summary>
        public FloatingStatusText attackStatus;

        /// <summary>
        /// Displays the status of a navigation plan being executed by a move module
        /// </summary>
        public FloatingStatusText courseStatus;

        /// <summary>
        /// Displays the status of a following/chasing a combat entity
        /// </summary>
        public FloatingStatusText followStatus;

        /// <summary>
        /// Displays harvesting status when the local player's ship is harvesting
        /// </summary>
        public FloatingStatusText harvestStatus;
        #endregion

        #region Private Fields
        int _nextRepositionFrame;
        bool _reposition;
        #endregion

        #region MonoBehaviour
        void Update()
        {
            if (null == TibProxy.gameState)
            {
                return;
            }

            if (!TibProxy.gameState.IsLoggedIn)
            {
                return;
            }

            var target = TibProxy.gameState;
            attackStatus.UpdateStatusText(target.AttackStatusHeader, target.AttackStatus);

            followStatus.UpdateStatusText(target.FollowStatusHeader, target.FollowStatus);

            courseStatus.UpdateStatusText(target.CourseStatusHeader, target.CourseStatus);

            // Harvest status has no separate header; its text goes into the header label.
            harvestStatus.UpdateStatusText(target.HarvestStatus);

            // Hidden lines are dropped from the layout by repositioning the grid every frame.
            statusTextRoot.Reposition();
        }
        #endregion
    }
}
