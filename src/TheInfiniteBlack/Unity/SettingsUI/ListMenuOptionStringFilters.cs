/*
 * Shows a settings page listing either the friend list or the ignore list from the account's
 * social settings, chosen by the collection field. Show resolves the parent SettingsWindow and
 * passes the chosen list to listController, Hide asks the controller to hide it, and OnAddClicked
 * asks the controller for a new cell.
 */
using UnityEngine;

namespace TheInfiniteBlack.Unity.SettingsUI
{
    public class ListMenuOptionStringFilters : MonoBehaviour
    {
        public enum StringFilterCollectionType
        {
            FriendsList,
            IgnoreList
        }

        public SettingsWindow window;
        public StringFilterCollectionType collection;
        public StringFilterListController listController;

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

            if (listController != null)
            {
                ShowList();
            }

            NGUITools.SetActiveSelf(_go, true);
        }

        /// <summary>
        /// As in Show, with no listController there is no list to hide.
        /// </summary>
        public void Hide()
        {
            if (listController != null)
            {
                listController.Hide();
            }
            NGUITools.SetActiveSelf(_go, false);
        }

        public void OnAddClicked()
        {
            // Requires listController to be assigned, unlike Show and Hide, which check it.
            listController.CreateNewCell();
        }

        private void ShowList()
        {
            // Only the two enum values are handled; any other value leaves the list unshown.
            switch (collection)
            {
                case StringFilterCollectionType.FriendsList:
                    listController.Show(window.accountSettings.Social.FriendList);
                    break;

                case StringFilterCollectionType.IgnoreList:
                    listController.Show(window.accountSettings.Social.IgnoreList);
                    break;
            }
        }
    }
}
