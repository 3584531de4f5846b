/*
 * Binds one SortedToggleFilter to a visibility switch. BindData shows the filter's Value on the
 * switch, and a callback copies switch changes back into Value. sortOrder reads and writes the
 * filter's SortOrder directly.
 */
using UnityEngine;

using TheInfiniteBlack.Library.Client.Settings;

using TheInfiniteBlack.Unity.UI;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class SortedToggleFilterViewModel : DataBindingBase<SortedToggleFilter>
    {
        public UISwitchControl visibilitySwitch;

        private EventDelegate.Callback _visibilityCallback;

        public virtual int sortOrder
        {
            get { return mData.SortOrder; }
            set { mData.SortOrder = value; }
        }

        protected override void BindData()
        {
            // With no filter bound, the switch keeps whatever state it already shows.
            if (mData == null)
                return;

            visibilitySwitch.Set(mData.Value);
        }

        protected override void UnBindData()
        {
            RemoveDelegates();
        }

        protected override void AddDelegates()
        {
            _visibilityCallback = () =>
            {
                mData.Value = visibilitySwitch.value;
            };

            EventDelegate.Add(visibilitySwitch.onChange, _visibilityCallback);
        }

        protected override void RemoveDelegates()
        {
            if (_visibilityCallback != null)
            {
                EventDelegate.Remove(visibilitySwitch.onChange, _visibilityCallback);
            }
            // Clearing the field makes a repeat call skip the removal.
            _visibilityCallback = null;
        }
    }
}
