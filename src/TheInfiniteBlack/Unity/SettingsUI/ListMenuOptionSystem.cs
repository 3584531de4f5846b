/*
 * Shows the system page of the settings window, binding SystemSettingsViewModel to both the system
 * settings and the account's social settings before activating the page; Hide deactivates the page
 * first and then unbinds.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class ListMenuOptionSystem : MonoBehaviour
    {
        public SettingsWindow window;
        public SystemSettingsViewModel dataContext;

        public void Show()
        {
            if (window == null)
            {
                window = NGUITools.FindInParents<SettingsWindow>(gameObject);
            }

            if (dataContext != null)
            {
                dataContext.Bind(window.systemSettings, window.accountSettings.Social);
            }

            NGUITools.SetActiveSelf(gameObject, true);
        }

        public void Hide()
        {
            NGUITools.SetActiveSelf(gameObject, false);
            if (dataContext != null)
            {
                dataContext.UnBind();
            }
        }
    }

}
