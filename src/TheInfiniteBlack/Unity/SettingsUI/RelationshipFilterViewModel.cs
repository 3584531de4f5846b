/*
 * Binds a RelationFilter to four switches labelled Self, Friend, Enemy and Neutral, each writing
 * its value back into the filter when changed. BindData creates any missing switch from
 * mSwitchPrefab under optionsRoot and then sets the switches from the filter. AddDelegates hooks
 * one callback per switch on its onChange list, and RemoveDelegates, which UnBindData calls, takes
 * them off.
 */
using TheInfiniteBlack.Library.Client.Settings;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    [RequireComponent(typeof(UIWidget))]
    public class RelationshipFilterViewModel : DataBindingBase<RelationFilter>
    {
        public UILabel filterName;

        public UITable optionsRoot;

        public UISwitchControl mSwitchPrefab;

        public int contentPadding = 5;

        /// <summary>
        /// The switches are hidden in the inspector; the first bind makes them from mSwitchPrefab
        /// under optionsRoot.
        /// </summary>
        [HideInInspector]
        public UISwitchControl selfSwitch;
        [HideInInspector]
        public UISwitchControl friendSwitch;
        [HideInInspector]
        public UISwitchControl enemySwitch;
        [HideInInspector]
        public UISwitchControl neutralSwitch;

        private EventDelegate.Callback _selfCallback;
        private EventDelegate.Callback _friendCallback;
        private EventDelegate.Callback _enemyCallback;
        private EventDelegate.Callback _neutralCallback;

        protected override void BindData()
        {
            // Only a null field gets a new switch, so later binds reuse the existing ones rather
            // than adding more children under optionsRoot.
            selfSwitch = selfSwitch ?? AddSwitch("Self");
            friendSwitch = friendSwitch ?? AddSwitch("Friend");
            enemySwitch = enemySwitch ?? AddSwitch("Enemy");
            neutralSwitch = neutralSwitch ?? AddSwitch("Neutral");

            // With no filter bound, the switches still exist but keep whatever state they already
            // had.
            if (mData == null)
            {
                return;
            }
            selfSwitch.Set(mData.Self);
            friendSwitch.Set(mData.Friend);
            enemySwitch.Set(mData.Enemy);
            neutralSwitch.Set(mData.Neutral);
        }

        private UISwitchControl AddSwitch(string text)
        {
            // The prefab must carry a UISwitchControl with a controlLabel; the text becomes both
            // the object name and the visible label.
            var s = NGUITools.AddChild(optionsRoot.gameObject, mSwitchPrefab.gameObject).GetComponent<UISwitchControl>();
            s.name = text;
            s.controlLabel.text = text;
            return s;
        }

        protected override void UnBindData()
        {
            RemoveDelegates();
        }

        protected override void AddDelegates()
        {
            // Closures read mData when a switch changes, so a bound, non-null filter is needed at
            // that moment.
            _selfCallback = () =>
                {
                    mData.Self = selfSwitch.value;
                };
            _friendCallback = () =>
                {
                    mData.Friend = friendSwitch.value;
                };
            _enemyCallback = () =>
                {
                    mData.Enemy = enemySwitch.value;
                };
            _neutralCallback = () =>
                {
                    mData.Neutral = neutralSwitch.value;
                };
            EventDelegate.Add(selfSwitch.onChange, _selfCallback);
            EventDelegate.Add(friendSwitch.onChange, _friendCallback);
            EventDelegate.Add(enemySwitch.onChange, _enemyCallback);
            EventDelegate.Add(neutralSwitch.onChange, _neutralCallback);
        }

        protected override void RemoveDelegates()
        {
            // Null checks skip callbacks never added or already removed; clearing the fields
            // afterwards makes a repeated call do nothing.
            if (_selfCallback != null)
            {
                EventDelegate.Remove(selfSwitch.onChange, _selfCallback);
            }
            if (_friendCallback != null)
            {
                EventDelegate.Remove(friendSwitch.onChange, _friendCallback);
            }
            if (_enemyCallback != null)
            {
                EventDelegate.Remove(enemySwitch.onChange, _enemyCallback);
            }
            if (_neutralCallback != null)
            {
                EventDelegate.Remove(neutralSwitch.onChange, _neutralCallback);
            }

            _selfCallback = null;
            _friendCallback = null;
            _enemyCallback = null;
            _neutralCallback = null;
        }
    }
}
