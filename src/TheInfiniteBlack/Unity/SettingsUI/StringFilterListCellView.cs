/*
 * List cell for one StringFilter. Awake falls back to a UIInput on the same object, and OnEnable
 * hands that input to the required StringFilterDataBinding. OnInitialize names the cell after the
 * filter text, shows it in content mode without focus, and clears the controller's focus when the
 * input submits.
 */
using UnityEngine;

using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Unity.UI;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    [RequireComponent(typeof(StringFilterDataBinding))]
    public class StringFilterListCellView : ListCellViewBase<StringFilter, StringFilterDataBinding>
    {
        public UIInput stringInput;

        protected ListCellViewBase<StringFilter, StringFilterDataBinding> mBinding;

        protected void OnEnable()
        {
            // Runs after Awake, so the fallback input found there is the one handed to the
            // binding.
            dataBinding.stringValue = stringInput;
        }

        protected override void OnInitialize()
        {
            name = data.Value;
            SetMode(CellViewMode.Content);

            SetFocus(false);

            // Remove focus when the input submits
            EventDelegate.Add(stringInput.onSubmit, OnSubmit);
        }

        public void OnSubmit()
        {
            // Passing null removes focus from whichever cell had it.
            mController.SetFocused(null);
        }

        protected void Awake()
        {
            // Find this nor w/e
            if (!stringInput)
            {
                stringInput = GetComponent<UIInput>();
            }
        }
    }
}
