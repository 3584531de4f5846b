/*
 * Button that repairs the player's own ship through the game state when pressed down. Its
 * canRepair setter returns every sprite color group to unpressed on true and disables them on
 * false. Update sets the value to true each frame once a location is known, so after Awake the
 * setter changes nothing further.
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
    public class TibButtonMetalRepair : MonoBehaviour
    {
        private UISpriteColorGroupControllerEventListener[] _spriteColorgroupEventListeners;
        private bool _canRepair;

        private bool canRepair
        {
            set
            {
                // Repeated values return here, so the per-frame calls from Update do no work.
                if (value == _canRepair)
                {
                    return;
                }
                _canRepair = value;
                foreach (var colorGroup in _spriteColorgroupEventListeners)
                {
                    if (_canRepair)
                    {
                        colorGroup.SetPressed(false, false);
                    }
                    else
                    {
                        // On false the groups are disabled rather than shown pressed.
                        colorGroup.isEnabled = false;
                    }
                }
            }
        }

        private static void DoMetalRepair()
        {
            if (null == TibProxy.gameState)
            {
                return;
            }

            // Uses the game state's MyShip as the repair target.
            TibProxy.gameState.DoRepair(TibProxy.gameState.MyShip);
        }

        private void OnPress(bool isPressed)
        {
            if (!isPressed) { return; }

            DoMetalRepair();
        }

        #region MonoBehaviour
        void Awake()
        {
            _spriteColorgroupEventListeners = GetComponents<UISpriteColorGroupControllerEventListener>();

            _canRepair = false; // flop so that initial setting gets settled
            canRepair = true;   // do initial setting
        }

        private void Update()
        {
            if ((null == TibProxy.gameState) || (null == TibProxy.gameState.MyLoc))
            {
                return;
            }

            canRepair = true;
        }
        #endregion
    }
}
