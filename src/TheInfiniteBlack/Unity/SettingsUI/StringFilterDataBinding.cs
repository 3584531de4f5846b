using UnityEngine;

using TheInfiniteBlack.Library.Client.Settings;

using TheInfiniteBlack.Unity.UI;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    /// <summary>
    /// Binds one StringFilter to a text input; typing marks it dirty, and the typed text is written
    /// back when DoDataSourceUpdate runs.
    /// </summary>
    public class StringFilterDataBinding : DataBindingBase<StringFilter>
    {
        public UIInput stringValue;

        protected override void BindData()
        {
            stringValue.value = mData.Value;
        }

        protected override void DoDataSourceUpdate()
        {
            mData.Value = stringValue.value;
        }

        protected override void UnBindData()
        {
        }

        protected override void AddDelegates()
        {
            // Typing marks the binding dirty, so Update writes the text back.
            EventDelegate.Add(stringValue.onChange, SetDirty);
        }

        protected override void RemoveDelegates()
        {
            if (stringValue != null)
            {
                EventDelegate.Remove(stringValue.onChange, SetDirty);
            }
        }
    }
}
