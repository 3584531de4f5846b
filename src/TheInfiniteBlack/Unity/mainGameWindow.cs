/*
 * Public methods that open or close chat, system, black dollar purchase, waypoint and settings
 * dialogs through DialogManager. Each first throws if the DialogManager singleton instance is
 * missing. Another method toggles the sector map's universe view. The lifecycle methods are empty.
 */
using UnityEngine;
using System;
using TheInfiniteBlack.Unity.UI;
using TheInfiniteBlack.Unity.Map;
using TheInfiniteBlack.Unity.SettingsUI;

namespace TheInfiniteBlack.Unity
{
    public class mainGameWindow : MonoBehaviour
    {
        void Awake()
        {
        }

        public void ShowChatClient()
        {
            if (PreInstantiatedSingleton<DialogManager>.Instance == null)
            {
                throw new Exception("DialogManager could not be found");
            }
            UICamera.selectedObject = null;
            DialogManager.ShowDialog<ChatDialog>(false);
        }

        public void CloseChatClient()
        {
            if (PreInstantiatedSingleton<DialogManager>.Instance == null)
            {
                throw new Exception("DialogManager could not be found");
            }
            DialogManager.CloseDialog<ChatDialog>();
        }

        public void ShowSystemDialog()
        {
            if (PreInstantiatedSingleton<DialogManager>.Instance == null)
            {
                throw new Exception("DialogManager could not be found");
            }
            DialogManager.ShowDialog<SystemDialog>(false);
        }

        public void ShowBlackDollarPurchaseDialog()
        {
            if (PreInstantiatedSingleton<DialogManager>.Instance == null)
            {
                throw new Exception("DialogManager could not be found");
            }
            DialogManager.ShowDialog<BlackDollarPurchasesDialog>(false);
        }

        public void ShowSetCourseDialog()
        {
            if (PreInstantiatedSingleton<DialogManager>.Instance == null)
            {
                throw new Exception("DialogManager could not be found");
            }
            DialogManager.ShowDialog<WaypointsDialog>(false);
        }

        public void HideSettingsWindow()
        {
            if (PreInstantiatedSingleton<DialogManager>.Instance == null)
            {
                throw new Exception("DialogManager could not be found");
            }
            DialogManager.CloseDialog<SettingsWindow>();
        }

        /// <summary>
        /// Unlike the dialog methods, this does not check the singleton before using it.
        /// </summary>
        public void ToggleRiftView()
        {
            PreInstantiatedSingleton<SectorMap>.Instance.ToggleUniverseView();
        }

        void OnDestroy()
        {
        }
    }
}
