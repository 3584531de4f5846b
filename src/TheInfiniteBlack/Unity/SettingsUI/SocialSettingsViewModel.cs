/*
 * Binds a SocialSettings object to the chat filter panels and three switches. BindData gives each
 * chat channel's filter to its own GameEventsFilterViewModel and copies the profanity, invite and
 * trade flags onto the switches. The callbacks added in AddDelegates write switch changes back
 * into the settings. UnBindData removes those callbacks and unbinds every filter panel.
 */
using UnityEngine;
using System.Collections.Generic;

using TheInfiniteBlack.Unity.UI;

using TheInfiniteBlack.Library.Client.Settings;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class SocialSettingsViewModel : DataBindingBase<SocialSettings>
    {
        /// <summary>
        /// One filter panel per chat channel. Each one is bound to the matching member of
        /// SocialSettings in BindData.
        /// </summary>
        public GameEventsFilterViewModel universeChatWindowFilters;
        public GameEventsFilterViewModel serverChatWindowFilters;
        public GameEventsFilterViewModel sectorChatWindowFilters;
        public GameEventsFilterViewModel corpChatWindowFilters;
        public GameEventsFilterViewModel allianceChatWindowFilters;
        public GameEventsFilterViewModel marketChatWindowFilters;
        public GameEventsFilterViewModel eventsChatWindowFilters;

        public UISwitchControl profanityFilterSwitch;
        public UISwitchControl rejectInvitesSwitch;
        public UISwitchControl rejectTradesSwitch;

        /// <summary>
        /// The callbacks are kept in fields so that RemoveDelegates can pass the same delegate
        /// instances back to EventDelegate.Remove.
        /// </summary>
        private EventDelegate.Callback _profanityFilterCallback;
        private EventDelegate.Callback _rejectInvitesCallback;
        private EventDelegate.Callback _rejectTradesCallback;

        protected override void BindData()
        {
            universeChatWindowFilters.Bind(mData.UniverseChat);
            serverChatWindowFilters.Bind(mData.ServerChat);
            sectorChatWindowFilters.Bind(mData.SectorChat);
            corpChatWindowFilters.Bind(mData.CorpChat);
            allianceChatWindowFilters.Bind(mData.AllianceChat);
            marketChatWindowFilters.Bind(mData.MarketChat);
            eventsChatWindowFilters.Bind(mData.EventsChat);

            // These copy values onto the switches only. Writing back to mData is done by the
            // callbacks from AddDelegates.
            profanityFilterSwitch.value = mData.FilterProfanity;
            rejectInvitesSwitch.value = mData.RejectInvites;
            rejectTradesSwitch.value = mData.RejectTrades;
        }

        protected override void UnBindData()
        {
            // Detaches the switch callbacks first, then unbinds the seven filter panels.
            RemoveDelegates();

            universeChatWindowFilters.UnBind();
            serverChatWindowFilters.UnBind();
            sectorChatWindowFilters.UnBind();
            corpChatWindowFilters.UnBind();
            allianceChatWindowFilters.UnBind();
            marketChatWindowFilters.UnBind();
            eventsChatWindowFilters.UnBind();
        }

        protected override void AddDelegates()
        {
            // Each callback reads its switch when it fires, so it writes the switch's new value
            // into whatever mData is bound at that moment.
            _profanityFilterCallback = () => {
                mData.FilterProfanity = profanityFilterSwitch.value;
            };

            _rejectInvitesCallback = () =>
            {
                mData.RejectInvites = rejectInvitesSwitch.value;
            };

            _rejectTradesCallback = () =>
            {
                mData.RejectTrades = rejectTradesSwitch.value;
            };

            EventDelegate.Add(profanityFilterSwitch.onChange, _profanityFilterCallback);
            EventDelegate.Add(rejectInvitesSwitch.onChange, _rejectInvitesCallback);
            EventDelegate.Add(rejectTradesSwitch.onChange, _rejectTradesCallback);
        }

        /// <summary>
        /// The fields are not cleared after removal, so a second call passes the same instances to
        /// EventDelegate.Remove again.
        /// </summary>
        protected override void RemoveDelegates()
        {
            // The null checks cover RemoveDelegates running before AddDelegates has ever assigned
            // the callbacks.
            if (_profanityFilterCallback != null)
            {
                EventDelegate.Remove(profanityFilterSwitch.onChange, _profanityFilterCallback);
            }

            if (_rejectInvitesCallback != null)
            {
                EventDelegate.Remove(rejectInvitesSwitch.onChange, _rejectInvitesCallback);
            }

            if (_rejectTradesCallback != null)
            {
                EventDelegate.Remove(rejectTradesSwitch.onChange, _rejectTradesCallback);
            }
        }
    }
}
