/*
 * Shows the social page of the settings window, where one GameEventsFilterViewModel is reused for
 * each chat window's filter settings. Show and Hide reset the four sub-filter panels and turn the
 * default page toggle on or off. Each Bind...ChatWindowSettings method hides the panels and
 * rebinds the shared view model to the chosen chat window's filters from
 * window.accountSettings.Social.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class ListMenuOptionSocial : MonoBehaviour
    {
        public SettingsWindow window;
        public GameEventsFilterViewModel dataContext;

        public GameObject attackFiltersRoot;
        public GameObject chatFiltersRoot;
        public GameObject miscFiltersRoot;
        public GameObject unitFiltersRoot;

        public UIToggle defaultPage;

        private GameObject _go;

        public void Show()
        {
            if (_go == null)
            {
                _go = gameObject;
            }

            if (window == null)
            {
                window = NGUITools.FindInParents<SettingsWindow>(_go);
            }

            ResetContent();
            NGUITools.SetActiveSelf(_go, true);
            defaultPage.value = true;
        }

        public void Hide()
        {
            ResetContent();
            NGUITools.SetActiveSelf(_go, false);
            // Allows the default toggle to be turned off while the page is hidden.
            defaultPage.optionCanBeNone = true;
            defaultPage.value = false;
        }

        public void ResetContent()
        {
            NGUITools.SetActiveSelf(attackFiltersRoot, false);
            NGUITools.SetActiveSelf(chatFiltersRoot, false);
            NGUITools.SetActiveSelf(miscFiltersRoot, false);
            NGUITools.SetActiveSelf(unitFiltersRoot, false);
        }

        /// <summary>
        /// Needs window to be set, which Show does when it is unassigned; with no dataContext, the
        /// call only resets the panels.
        /// </summary>
        public void BindUniverseChatWindowSettings()
        {
            ResetContent();
            if (dataContext != null)
            {
                dataContext.Bind(window.accountSettings.Social.UniverseChat);
            }
        }

        public void BindServerChatWindowSettings()
        {
            ResetContent();
            if (dataContext != null)
            {
                dataContext.Bind(window.accountSettings.Social.ServerChat);
            }
        }

        public void BindSectorChatWindowSettings()
        {
            ResetContent();
            if (dataContext != null)
            {
                dataContext.Bind(window.accountSettings.Social.SectorChat);
            }
        }

        public void BindCorpChatWindowSettings()
        {
            ResetContent();
            if (dataContext != null)
            {
                dataContext.Bind(window.accountSettings.Social.CorpChat);
            }
        }

        public void BindAllianceChatWindowSettings()
        {
            ResetContent();
            if (dataContext != null)
            {
                dataContext.Bind(window.accountSettings.Social.AllianceChat);
            }
        }

        public void BindMarketChatWindowSettings()
        {
            ResetContent();
            if (dataContext != null)
            {
                dataContext.Bind(window.accountSettings.Social.MarketChat);
            }
        }

        public void BindEventsChatWindowSettings()
        {
            ResetContent();
            if (dataContext != null)
            {
                dataContext.Bind(window.accountSettings.Social.EventsChat);
            }
        }
    }
}
