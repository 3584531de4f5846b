/*
 * Drives the entity-list page of the settings window, switching between a global settings panel
 * and a column sort editor. Enabling the page binds dataContext to the account's EntityList
 * settings, disabling it unbinds, and each ShowColumnSort method binds the shared
 * EntityListSortController to one of the columns A to D. Show clears both panels before activating
 * the page and selecting the default toggle.
 */
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class ListMenuOptionEntityLists : MonoBehaviour
    {
        public SettingsWindow window;
        public EntityListSettingsViewModel dataContext;

        public GameObject globalListSettingsRoot;
        public EntityListSortController filterSortController;

        public UIToggle defaultPage;

        private GameObject _go;

        public void Show()
        {
            // Resolved here as well as in OnEnable because activating the page below triggers
            // OnEnable, which needs window.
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
            // Unbinds before deactivating; the OnDisable that follows checks isDataBound, so the
            // unbind runs once.
            dataContext.UnBind();
            NGUITools.SetActiveSelf(globalListSettingsRoot, false);
            NGUITools.SetActiveSelf(filterSortController.gameObject, false);
            NGUITools.SetActiveSelf(_go, false);
            // optionCanBeNone lets the default toggle be switched off, so no page stays selected
            // while the menu is hidden.
            defaultPage.optionCanBeNone = true;
            defaultPage.value = false;
        }

        public void ShowGlobalEntityListSettings()
        {
            NGUITools.SetActiveSelf(filterSortController.gameObject, false);
            NGUITools.SetActiveSelf(globalListSettingsRoot, true);
        }

        public void ShowColumnSortA()
        {
            NGUITools.SetActiveSelf(globalListSettingsRoot, false);
            NGUITools.SetActiveSelf(filterSortController.gameObject, true);
            // Reads dataContext.data, so the page must already be enabled and bound for the column
            // to exist.
            filterSortController.Bind(dataContext.data.ColumnA);
        }

        public void ShowColumnSortB()
        {
            NGUITools.SetActiveSelf(globalListSettingsRoot, false);
            NGUITools.SetActiveSelf(filterSortController.gameObject, true);
            filterSortController.Bind(dataContext.data.ColumnB);
        }

        public void ShowColumnSortC()
        {
            NGUITools.SetActiveSelf(globalListSettingsRoot, false);
            NGUITools.SetActiveSelf(filterSortController.gameObject, true);
            filterSortController.Bind(dataContext.data.ColumnC);
        }

        public void ShowColumnSortD()
        {
            NGUITools.SetActiveSelf(globalListSettingsRoot, false);
            NGUITools.SetActiveSelf(filterSortController.gameObject, true);
            filterSortController.Bind(dataContext.data.ColumnD);
        }

        public void ResetContent()
        {
            NGUITools.SetActiveSelf(globalListSettingsRoot, false);
            NGUITools.SetActiveSelf(filterSortController.gameObject, false);
        }

        void OnEnable()
        {
            if (_go == null)
            {
                _go = gameObject;
            }

            if (window == null)
            {
                window = NGUITools.FindInParents<SettingsWindow>(_go);
            }

            // window.accountSettings must be available every time the page is enabled.
            dataContext.Bind(window.accountSettings.EntityList);
        }

        void OnDisable()
        {
            if (dataContext && dataContext.isDataBound)
            {
                dataContext.UnBind();
            }
        }
    }
}
