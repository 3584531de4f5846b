/*
 * Shows the event-log page of the settings window: Show finds the parent SettingsWindow if none is
 * assigned, binds dataContext to the account's EventLog filters and then activates the page. Hide
 * deactivates the four sub-filter panels through ResetContent and then the page itself, leaving
 * the binding in place.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class ListMenuOptionEventLog : MonoBehaviour
    {
        public SettingsWindow window;
        public GameEventsFilterViewModel dataContext;

        public GameObject attackFiltersRoot;
        public GameObject chatFiltersRoot;
        public GameObject miscFiltersRoot;
        public GameObject unitFiltersRoot;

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

            dataContext.Bind(window.accountSettings.EventLog);
            NGUITools.SetActiveSelf(_go, true);
        }

        public void Hide()
        {
            ResetContent();
            NGUITools.SetActiveSelf(_go, false);
        }

        public void ResetContent()
        {
            NGUITools.SetActiveSelf(attackFiltersRoot, false);
            NGUITools.SetActiveSelf(chatFiltersRoot, false);
            NGUITools.SetActiveSelf(miscFiltersRoot, false);
            NGUITools.SetActiveSelf(unitFiltersRoot, false);
        }
    }
}
