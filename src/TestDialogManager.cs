/*
 * Wraps DialogManager's generic show and close calls in parameterless public methods so each can
 * be bound to a button or event in the scene. There is a pair for each of the chat, settings,
 * system, UI scale and screen info dialogs, plus one that closes every open dialog. Each show call
 * passes false.
 */
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.SettingsUI;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;


public class TestDialogManager : MonoBehaviour
{
    public void ShowChatDialog()
    {
        DialogManager.ShowDialog<ChatDialog>(false);
    }

    public void CloseChatDialog()
    {
        DialogManager.CloseDialog<ChatDialog>();
    }

    public void ShowSettingsDialog()
    {
        DialogManager.ShowDialog<SettingsWindow>(false);
    }

    public void CloseSettingsDialog()
    {
        DialogManager.CloseDialog<SettingsWindow>();
    }

    public void ShowSystemDialog()
    {
        DialogManager.ShowDialog<SystemDialog>(false);
    }

    public void CloseSystemDialog()
    {
        DialogManager.CloseDialog<SystemDialog>();
    }

    public void ShowUiScaleDialog()
    {
        DialogManager.ShowDialog<UIScreenScaleControl>(false);
    }

    public void OpenScreenInfoDialog()
    {
        DialogManager.ShowDialog<ScreenInfoDialog>(false);
    }

    public void CloseScreenInfoDialog()
    {
        DialogManager.CloseDialog<ScreenInfoDialog>();
    }

    public void CloseUiScaleDialog()
    {
        DialogManager.CloseDialog<UIScreenScaleControl>();
    }

    public void CloseAllDialogs()
    {
        DialogManager.CloseAllDialogs();
    }
}
