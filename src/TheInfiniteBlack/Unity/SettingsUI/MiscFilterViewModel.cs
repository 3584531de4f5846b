/*
 * Binds a MiscFilter to four relationship sub-filters and ten on/off switches, with each switch
 * writing its value back into the bound filter. BindData passes the Arrivals, Departures, Gains
 * and NonCombat filters to child view models and sets each switch from the matching MiscFilter
 * field. AddDelegates creates one callback per switch and registers it on that switch's onChange
 * list, and RemoveDelegates takes the same callbacks off again and clears them. UnBindData removes
 * the callbacks itself before unbinding the children.
 */
using TheInfiniteBlack.Library.Client.Settings;
using UnityEngine;


namespace TheInfiniteBlack.Unity.SettingsUI
{
    using TheInfiniteBlack.Unity.UI;

    public class MiscFilterViewModel : DataBindingBase<MiscFilter>
    {
        /// <summary>
        /// Child view models for the relationship-based filters; BindData and UnBindData bind and
        /// unbind all four together.
        /// </summary>
        public RelationshipFilterViewModel arrivalsFilter;
        public RelationshipFilterViewModel departuresFilter;
        public RelationshipFilterViewModel gainsFilter;
        public RelationshipFilterViewModel nonCombatFilter;

        /// <summary>
        /// Switches mirrored both ways: BindData sets them from the model, and the onChange
        /// callbacks copy user changes back.
        /// </summary>
        public UISwitchControl allAuctionsSwitch;
        public UISwitchControl attackStatusSwitch;
        public UISwitchControl courseStatusSwitch;
        public UISwitchControl followStatusSwitch;
        public UISwitchControl friendsOnlineStatusSwitch;
        public UISwitchControl locationStatusSwitch;
        public UISwitchControl movementStatusSwitch;
        public UISwitchControl myAuctionsSwitch;
        public UISwitchControl pvpStatusSwitch;
        public UISwitchControl debugSwitch;

        /// <summary>
        /// Each callback is kept in a field so RemoveDelegates can hand EventDelegate.Remove the
        /// same delegate that was added; a newly written lambda would be a different delegate.
        /// </summary>
        private EventDelegate.Callback _friendsOnlineStatusCallback;
        private EventDelegate.Callback _courseStatusCallback;
        private EventDelegate.Callback _movementStatusCallback;
        private EventDelegate.Callback _locationStatusCallback;
        private EventDelegate.Callback _followStatusCallback;
        private EventDelegate.Callback _attackStatusCallback;
        private EventDelegate.Callback _pvpStatusCallback;
        private EventDelegate.Callback _myAuctionsCallback;
        private EventDelegate.Callback _allAuctionsCallback;
        private EventDelegate.Callback _debugCallback;

        /// <summary>
        /// Only pushes model values into the view; nothing here writes to mData.
        /// </summary>
        protected override void BindData()
        {
            arrivalsFilter.Bind(mData.Arrivals);
            departuresFilter.Bind(mData.Departures);
            gainsFilter.Bind(mData.Gains);
            nonCombatFilter.Bind(mData.NonCombat);

            // Each switch is set to the current MiscFilter value; the callbacks from AddDelegates
            // carry later changes the other way.
            friendsOnlineStatusSwitch.Set(mData.FriendOnlineStatus);
            courseStatusSwitch.Set(mData.CourseStatus);
            movementStatusSwitch.Set(mData.MovementStatus);
            locationStatusSwitch.Set(mData.LocationStatus);
            followStatusSwitch.Set(mData.FollowStatus);
            attackStatusSwitch.Set(mData.AttackStatus);
            pvpStatusSwitch.Set(mData.PvPStatus);
            myAuctionsSwitch.Set(mData.MyAuctions);
            allAuctionsSwitch.Set(mData.AllAuctions);
            debugSwitch.Set(mData.Debug);
        }

        protected override void UnBindData()
        {
            // Callbacks come off first so the switches stop writing into mData before the children
            // are unbound; the null checks in RemoveDelegates make calling it again harmless.
            RemoveDelegates();

            arrivalsFilter.UnBind();
            departuresFilter.UnBind();
            gainsFilter.UnBind();
            nonCombatFilter.UnBind();
        }

        protected override void AddDelegates()
        {
            // Each closure reads mData when it runs, not when it is made, so it writes into
            // whatever filter is bound at the moment the switch changes; mData must be non-null
            // then.
            _friendsOnlineStatusCallback = () =>
                {
                    mData.FriendOnlineStatus = friendsOnlineStatusSwitch.value;
                };
            _courseStatusCallback = () =>
                {
                    mData.CourseStatus = courseStatusSwitch.value;
                };
            _movementStatusCallback = () =>
                {
                    mData.MovementStatus = movementStatusSwitch.value;
                };
            _locationStatusCallback = () =>
                {
                    mData.LocationStatus = locationStatusSwitch.value;
                };
            _followStatusCallback = () =>
                {
                    mData.FollowStatus = followStatusSwitch.value;
                };
            _attackStatusCallback = () =>
                {
                    mData.AttackStatus = attackStatusSwitch.value;
                };
            _pvpStatusCallback = () =>
                {
                    mData.PvPStatus = pvpStatusSwitch.value;
                };
            _myAuctionsCallback = () =>
                {
                    mData.MyAuctions = myAuctionsSwitch.value;
                };
            _allAuctionsCallback = () =>
                {
                    mData.AllAuctions = allAuctionsSwitch.value;
                };
            _debugCallback = () =>
                {
                    mData.Debug = debugSwitch.value;
                };
            // Each switch gets only its own callback, registered after all ten closures exist.
            EventDelegate.Add(friendsOnlineStatusSwitch.onChange, _friendsOnlineStatusCallback);
            EventDelegate.Add(courseStatusSwitch.onChange, _courseStatusCallback);
            EventDelegate.Add(movementStatusSwitch.onChange, _movementStatusCallback);
            EventDelegate.Add(locationStatusSwitch.onChange, _locationStatusCallback);
            EventDelegate.Add(followStatusSwitch.onChange, _followStatusCallback);
            EventDelegate.Add(attackStatusSwitch.onChange, _attackStatusCallback);
            EventDelegate.Add(pvpStatusSwitch.onChange, _pvpStatusCallback);
            EventDelegate.Add(myAuctionsSwitch.onChange, _myAuctionsCallback);
            EventDelegate.Add(allAuctionsSwitch.onChange, _allAuctionsCallback);
            EventDelegate.Add(debugSwitch.onChange, _debugCallback);
        }

        protected override void RemoveDelegates()
        {
            // A null field means that callback was never added or was already removed, so that
            // switch is skipped.
            if (_friendsOnlineStatusCallback != null)
            {
                EventDelegate.Remove(friendsOnlineStatusSwitch.onChange, _friendsOnlineStatusCallback);
            }

            if (_courseStatusCallback != null)
            {
                EventDelegate.Remove(courseStatusSwitch.onChange, _courseStatusCallback);
            }

            if (_movementStatusCallback != null)
            {
                EventDelegate.Remove(movementStatusSwitch.onChange, _movementStatusCallback);
            }

            if (_locationStatusCallback != null)
            {
                EventDelegate.Remove(locationStatusSwitch.onChange, _locationStatusCallback);
            }

            if (_followStatusCallback != null)
            {
                EventDelegate.Remove(followStatusSwitch.onChange, _followStatusCallback);
            }

            if (_attackStatusCallback != null)
            {
                EventDelegate.Remove(attackStatusSwitch.onChange, _attackStatusCallback);
            }

            if (_pvpStatusCallback != null)
            {
                EventDelegate.Remove(pvpStatusSwitch.onChange, _pvpStatusCallback);
            }

            if (_myAuctionsCallback != null)
            {
                EventDelegate.Remove(myAuctionsSwitch.onChange, _myAuctionsCallback);
            }

            if (_allAuctionsCallback != null)
            {
                EventDelegate.Remove(allAuctionsSwitch.onChange, _allAuctionsCallback);
            }

            if (_debugCallback != null)
            {
                EventDelegate.Remove(debugSwitch.onChange, _debugCallback);
            }

            // Clearing the fields means a repeated call skips every Remove, and the next
            // AddDelegates starts from a clean set.
            _friendsOnlineStatusCallback = null;
            _courseStatusCallback = null;
            _movementStatusCallback = null;
            _locationStatusCallback = null;
            _followStatusCallback = null;
            _attackStatusCallback = null;
            _pvpStatusCallback = null;
            _myAuctionsCallback = null;
            _allAuctionsCallback = null;
            _debugCallback = null;
        }
    }
}
