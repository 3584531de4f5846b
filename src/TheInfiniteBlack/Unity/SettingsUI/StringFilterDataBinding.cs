using UnityEngine;

using TheInfiniteBlack.Library.Client.Settings;

using TheInfiniteBlack.Unity.UI;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    /// <summary>
    /// Binds one StringFilter to a text input; the typed text is written back only when
    /// DoDataSourceUpdate runs, not on every keystroke.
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
        }

        protected override void RemoveDelegates()
        {
        }
    }
}
