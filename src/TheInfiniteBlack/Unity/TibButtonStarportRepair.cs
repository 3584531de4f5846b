/*
 * Button that asks for a repair at the starport in the player's local sector when pressed down. It
 * does nothing if there is no game state or no starport there. The canRepair setter works as in
 * the metal repair button: true restores the unpressed look, false disables the color groups.
 * Update only ever sets true, and only once a location exists.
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
    public class TibButtonStarportRepair : MonoBehaviour
    {
        private UISpriteColorGroupControllerEventListener[] _spriteColorgroupEventListeners;
        private bool _canRepair;

        private bool canRepair
        {
            set
            {
                // Acting only on a change keeps per-frame calls from resetting the color groups.
                if (_canRepair == value)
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
                        colorGroup.isEnabled = false;
                    }
                }
            }
        }

        private static void DoStarportRepair()
        {
            if (null == TibProxy.gameState)
            {
                return;
            }
            
            var starport = TibProxy.gameState.Local.StarPort;
            // With no starport in the current sector, the press is ignored.
            if (starport == null) { return; }

            TibProxy.gameState.DoRepairWith(starport);
        }

        private void OnPress(bool isPressed)
        {
            if (!isPressed) { return; }

            DoStarportRepair();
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

            // Always true while a location is known; after the first time the setter ignores it.
            canRepair = true;
        }
        #endregion
    }
}
