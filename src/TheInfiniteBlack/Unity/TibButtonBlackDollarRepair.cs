/*
 * Button that buys a full repair when pressed. While the repair cooldown runs, it shows the
 * remaining seconds and holds its sprite color groups in the pressed look. Update polls the
 * cooldown each frame and pushes the result into the canRepair setter, which acts only on a
 * change.
 */
using System;
using Spellbook;
using TheInfiniteBlack.Library;
using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Library.Entities;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

using Logger = TheInfiniteBlack.Library.Log;

namespace TheInfiniteBlack.Unity
{
    public class TibButtonBlackDollarRepair : MonoBehaviour
    {
        public UILabel repairTimer;
        public string helpText;
        private bool _canRepair;

        private UISpriteColorGroupControllerEventListener[] _spriteColorgroupEventListeners;

        private void DoBlackDollarRepair()
        {
            UnityEngine.Debug.Log(string.Format("TibButtonBlackDollarRepair.DoBlackDollarRepair()"));

            if (null == TibProxy.gameState)
            {
                return;
            }

            TibProxy.gameState.DoPurchase(PurchaseItem.FullRepair);
        }

        private bool canRepair
        {
            get
            {
                return _canRepair;
            }
            set
            {
                // Acting only on a change keeps the listeners from being reset every frame.
                if (_canRepair == value) { return; }

                if (value)
                {
                    // Ready: the timer label is hidden and each color group returns to its
                    // unpressed look.
                    repairTimer.enabled = false;
                    foreach (var colorGroup in _spriteColorgroupEventListeners)
                    {
                        colorGroup.SetPressed(false, false);
                    }
                }
                else
                {
                    // Cooling down: the timer shows and each color group is held pressed.
                    repairTimer.enabled = true;
                    foreach (var colorGroup in _spriteColorgroupEventListeners)
                    {
                        colorGroup.SetPressed(true, true);
                    }
                }
                _canRepair = value;
            }
        }

        void OnPress(bool isPressed)
        {
            // Only the press-down fires, so one tap buys once.
            if (!isPressed) { return; }

            DoBlackDollarRepair();
        }

        #region MonoBehaviour
        #region Unity Event Handlers

        void Awake()
        {
            // The listeners must be gathered before the setter below walks them.
            _spriteColorgroupEventListeners = GetComponents<UISpriteColorGroupControllerEventListener>();

            _canRepair = false; // flop so that initial setting gets settled
            canRepair = true;   // do initial setting
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        #endregion

        private void Update()
        {
            if (null == TibProxy.gameState)
            {
                return;
            }

            canRepair = TibProxy.gameState.RepairCooldown.IsFinished;
            // Seconds are truncated and padded to two digits, so 7.9 shows as 07 and 125.3 as 125.
            String repairText = String.Format("{0:D2}", (int)TibProxy.gameState.RepairCooldown.RemainingSeconds);
            // The label is touched only while cooling down, and only when the text differs.
            if (!canRepair && !repairTimer.text.Equals(repairText))
            {
                repairTimer.text = repairText;
            }
        }
        #endregion
    }
}
