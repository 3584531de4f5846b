/*
 * A toggle-driven menu group. When its UIToggle turns on, it runs the onSelect callbacks and can
 * play a tween that reveals an options panel. When the toggle turns off, it runs onDeSelect,
 * deselects every option in groupOptions and plays the tween in reverse, hiding the panel once it
 * finishes. Options add themselves to groupOptions in their Awake and pick themselves through
 * selectedOption, which keeps a single selected option at a time. OnEnable hides the panel, and
 * OnDisable deselects everything and resets the panel without running any callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class SettingsUIToggleMenuGroup : MonoBehaviour
    {
        private SettingsUIToggleMenuOption _selectedOption;

        public List<SettingsUIToggleMenuOption> groupOptions;
        public UITweener optionsTween;
        [HideInInspector]
        public List<EventDelegate> onSelect;
        [HideInInspector]
        public List<EventDelegate> onDeSelect;

        public bool playTween = false;
        public bool isActive;

        public void OnToggleChanged()
    {
            if (UIToggle.current.value)
            {
                Activate();
            }
            else
            {
                DeActivate();
            }
            // isActive is updated only after the call, so DeActivate still sees the previous
            // state. Its early return then skips a group that was never active.
            isActive = UIToggle.current.value;
        }

        public void Activate()
        {
            if (EventDelegate.IsValid(onSelect))
            {
                EventDelegate.Execute(onSelect);
            }

            // Show our options stuff and tween it if we need to
            if (optionsTween && playTween)
            {
                NGUITools.SetActiveSelf(optionsTween.gameObject, true);
                optionsTween.PlayForward();
            }
        }

        /// <summary>
        /// Undoes Activate. It is guarded so that repeated off-toggles on an inactive group run no
        /// callbacks and no reverse tween.
        /// </summary>
        public void DeActivate()
        {
            if (!isActive)
                return;

            if (EventDelegate.IsValid(onDeSelect))
            {
                EventDelegate.Execute(onDeSelect);
            }

            // Deselect all our options
            for (int a = 0; a < groupOptions.Count; a++)
            {
                Debug.Log(string.Format("SettingsUIToggleMenuGroup.DeActivate() {0}", groupOptions[a].name));
                groupOptions[a].DeSelect();
            }
            _selectedOption = null;

            // Hide our options stuff (hopefully after it's done tweening)
            if (playTween)
            {
                // The handler is added as one-shot, so it hides the panel only when this reverse
                // play finishes and does not fire again after a later forward play.
                EventDelegate.Add(optionsTween.onFinished, () => { NGUITools.SetActiveSelf(optionsTween.gameObject, false); }, true);
                optionsTween.PlayReverse();
            }
        }

        /// <summary>
        /// Setting this to the option already held returns early. Any other option first deselects
        /// the current one and then selects itself, so the options never overlap.
        /// </summary>
        public SettingsUIToggleMenuOption selectedOption
        {
            set 
            {
                if (_selectedOption == null)
                {
                    // No option was selected, select our new one
                    _selectedOption = value;
                    _selectedOption.Select();
                }
                else
                {
                    Debug.Log(string.Format("{0} setting selected to {1}", this.name, selectedOption.name));
                    if (_selectedOption.Equals(value))
                    {
                        // Our selected option is already selected, don't respond
                        return;
                    }
                    Debug.Log(string.Format("SettingsUIToggleMenuGroup.selectedOption"));

                    _selectedOption.DeSelect();
                    _selectedOption = value;
                    _selectedOption.Select();
                }
            }
            get
            {
                return _selectedOption;
            }
        }

    /// <summary>
    /// Runs on every enable, so the panel starts hidden no matter how it was left.
    /// </summary>
    protected void OnEnable()
    {
            if (optionsTween != null)
            {
                // Hide our options stuff
                optionsTween.transform.localScale = new Vector3(0.0f, 1.0f, 0.0f);
                NGUITools.SetActiveSelf(optionsTween.gameObject, false);
            }
    }

    /// <summary>
    /// Does the same cleanup as DeActivate but without the onDeSelect callbacks or the reverse
    /// tween. It also clears isActive, so the next toggle-on starts from scratch.
    /// </summary>
    protected void OnDisable()
    {
            // Deselect all our options
            for (int a = 0; a < groupOptions.Count; a++)
            {
                groupOptions[a].DeSelect();
            }
            _selectedOption = null;
            
            if (optionsTween != null)
            {
                // Hide our options stuff
                optionsTween.ResetToBeginning();
                NGUITools.SetActiveSelf(optionsTween.gameObject, false);
            }

            isActive = false;
        }
    }
}
