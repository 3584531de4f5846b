/*
 * Shows cancel buttons for the player's current attack and follow targets, with the remaining
 * attack or move cooldown next to each. Update polls the game state every frame and uses each
 * button's enabled flag as its shown state. Showing turns the flag on and sets the widget alpha to
 * 1; hiding sets alpha to 0 and disables the button. Either change asks the sibling UITable, if
 * there is one, to lay out again. Awake wires the button clicks, and OnRecenterMap moves the
 * sector map back to the player's sector.
 */
using Spellbook;
using Spellbook.Unity.SBUI;

using TheInfiniteBlack.Library.Client;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.UI;

using UnityEngine;

using Logger = TheInfiniteBlack.Library.Log;

namespace TheInfiniteBlack.Unity
{
    public class TibButtonCancelActiveAction : MonoBehaviour
    {
        public SBUIButton cancelAttackButton;
        public SBUIButton cancelFollowButton;
        public UILabel attackCooldownLabel;
        public UILabel followCooldownLabel;
        UITable _table;
        #region Event Handlers

        public void OnCancelAttack()
        {
            // Sends a null attack target to the game state; this button is visible only while
            // MyAttackTarget is non-null.
            TibProxy.gameState.DoAttack(null);
        }

        public void OnCancelFollow()
        {
            TibProxy.gameState.DoFollow(null);
        }

        public void OnRecenterMap()
        {
            UI.PreInstantiatedSingleton<SectorMap>.Instance.controller.TranslateToPlayerSector(false);
        }
        #endregion

        #region Unity Event Handlers
        private void Awake()
        {
            _table = GetComponent<UITable>();

            // Click handlers are wired once, in Awake, not on each enable.
            EventDelegate.Add(cancelAttackButton.onClick, OnCancelAttack);
            EventDelegate.Add(cancelFollowButton.onClick, OnCancelFollow);
        }

        private void Update()
        {
            if (null == TibProxy.gameState)
            {
                return;
            }

            var target = TibProxy.gameState;
            var showAttackCancel = null != target.MyAttackTarget;
            var showFollowCancel = null != target.MyFollowTarget;

            if (showAttackCancel)
            {
                // The show steps run only on the frame the button goes from hidden to shown.
                if (!cancelAttackButton.enabled)
                {
                    cancelAttackButton.enabled = true;
                    cancelAttackButton.GetComponent<UIWidget>().alpha = 1;
                    if (_table != null)
                    {
                        _table.repositionNow = true;
                    }
                }

                // While the cooldown runs, the label shows its remaining-seconds text; once it
                // finishes, the label is blank.
                if (target.AttackCooldown.IsFinished)
                {
                    attackCooldownLabel.text = string.Empty;
                }
                else
                {
                    attackCooldownLabel.text = target.AttackCooldown.RemainingSecondsString;
                }
            }
            else
            {
                attackCooldownLabel.text = string.Empty;
                // The hide steps run on every frame with no attack target, asking the table to
                // reposition each time.
                cancelAttackButton.GetComponent<UIWidget>().alpha = 0;
                cancelAttackButton.enabled = false;
                if (_table != null)
                {
                    _table.repositionNow = true;
                }
            }

            if (showFollowCancel)
            {
                if (!cancelFollowButton.enabled)
                {
                    cancelFollowButton.enabled = true;
                    cancelFollowButton.GetComponent<UIWidget>().alpha = 1;
                    if (_table != null)
                    {
                        _table.repositionNow = true;
                    }
                }

                // The follow label reads the move cooldown.
                if (target.MoveCooldown.IsFinished)
                {
                    followCooldownLabel.text = string.Empty;
                }
                else
                {
                    followCooldownLabel.text = target.MoveCooldown.RemainingSecondsString;
                }
                // While following, a reposition is requested on every frame.
                if (_table != null)
                {
                    _table.repositionNow = true;
                }
            }
            else
            {
                followCooldownLabel.text = string.Empty;
                cancelFollowButton.GetComponent<UIWidget>().alpha = 0;
                cancelFollowButton.enabled = false;
                if (_table != null)
                {
                    _table.repositionNow = true;
                }
            }
        }

        private void OnDisable()
        {
            attackCooldownLabel.text = string.Empty;
            followCooldownLabel.text = string.Empty;
            // The buttons are disabled as Update hides them, so Update can show them again.
            cancelAttackButton.enabled = false;
            cancelFollowButton.enabled = false;
        }
        #endregion
    }
}
