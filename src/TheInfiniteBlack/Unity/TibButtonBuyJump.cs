/*
 * Button that buys an Earth, rift or corp jump, chosen by jumpType, on press-down. Its pressed
 * look follows the isJumping setter. Update feeds that setter from whether the game state's Earth
 * jump timer is still running, whichever jump type is set, and the setter acts only when the value
 * changes. OnEnable forces one update so the look matches the current state when the button
 * reappears.
 */
using Spellbook;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

using Logger = TheInfiniteBlack.Library.Log;

namespace TheInfiniteBlack.Unity
{
    public class TibButtonBuyJump : MonoBehaviour
    {
        public enum JumpType
        {
            Earth,
            Rift,
            Corp,
        }
        public JumpType jumpType;
        private UISpriteColorGroupControllerEventListener[] _spriteColorgroupEventListeners;

        #region Private Variables
        private void DoJump()
        {
            UnityEngine.Debug.Log(string.Format("TibButtonJumptoEarth.DoBlackDollarRepair()"));

            if (null == TibProxy.gameState)
            {
                return;
            }

            // A jumpType outside the three cases buys nothing.
            switch (jumpType)
            {
                case JumpType.Earth:
                    TibProxy.gameState.DoPurchase(PurchaseItem.EarthJump);
                    break;
                case JumpType.Rift:
                    TibProxy.gameState.DoPurchase(PurchaseItem.RiftJump);
                    break;
                case JumpType.Corp:
                    TibProxy.gameState.DoPurchase(PurchaseItem.CorpJump);
                    break;
            }
        }

        private bool _isJumping;
        #endregion

        #region Private Properties

        /// <summary>
        /// While true, every sprite color group is held pressed; false returns them to normal.
        /// </summary>
        private bool isJumping
        {
            get
            {
                return _isJumping;
            }
            set
            {
                if (_isJumping==value) { return; }
                
                if (!value)
                {
                    foreach (var colorGroup in _spriteColorgroupEventListeners)
                    {
                        colorGroup.SetPressed(false, false);
                    }
                }
                else
                {
                    foreach (var colorGroup in _spriteColorgroupEventListeners)
                    {
                        colorGroup.SetPressed(true, true);
                    }
                }
                _isJumping = value;
            }
        }
        #endregion

        private void OnPress(bool isPressed)
        {
            if (!isPressed) { return; } // ignore the button un-press

            DoJump();
        }

        #region MonoBehaviour + Event Handlers

        void Awake()
        {
            _spriteColorgroupEventListeners = GetComponents<UISpriteColorGroupControllerEventListener>();
        }

        private void OnEnable()
        {
            if (null == TibProxy.gameState)
            {
                // With no game state, the button is forced to its normal look: the field is set to
                // the opposite value so the setter runs.
                _isJumping = true;
                isJumping = false;
                return;
            }

            // A running Earth jump timer counts as jumping.
            var newIsJumping = !TibProxy.gameState.EarthJumpTime.IsFinished;
            _isJumping = !newIsJumping; // force the logic below to trigger
            isJumping = newIsJumping;
        }

        private void Update()
        {
            if (null == TibProxy.gameState)
            {
                return;
            }
            // Polled every frame; the setter ignores repeated values.
            isJumping = !TibProxy.gameState.EarthJumpTime.IsFinished;
        }
        #endregion
    }
}
