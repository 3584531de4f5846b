/*
 * Handles the system menu actions: opening the settings dialog, showing web pages, buying
 * BlackDollars, quitting, and disconnecting. BuyBlackDollars picks between an in-game popup and an
 * external browser based on the distribution type. This dialog registers no event handlers.
 */
using TheInfiniteBlack.Unity;
using TheInfiniteBlack.Unity.SettingsUI;
using TheInfiniteBlack.Unity.UI;
using UnityEngine;

public class SystemDialog : DialogBase
{
    public void ShowSettingsDialog()
    {
        // This dialog is hidden first, then the settings window is shown.
        Hide();
        DialogManager.ShowDialog<SettingsWindow>(false);
    }
    public void OpenArmory()
    {
        InlineWebBrowser.Show("http://www.game.example/Community/Leaderboards/");
    }
    public void BuyBlackDollars()
    {    
        // Android, Apple App Store and iOS builds get the in-game popup; any other distribution
        // opens the purchase page in the system browser.
        if (TibProxy.Instance.distribution == TheInfiniteBlack.Library.DistributionType.Android ||
            TibProxy.Instance.distribution == TheInfiniteBlack.Library.DistributionType.AppleAppStore ||
            TibProxy.Instance.distribution == TheInfiniteBlack.Library.DistributionType.iOS)
        {
            var dlg = DialogManager.ShowDialogAsPopup<BlackDollarPopupDialog>();
            dlg.messageText.text = "Purchase BlackDollars";
        }
        else
        {
            const string buyBlackDollarLinkFmt = "https://studio.example/purchase/blackdollars.php?playername={0}&mobile=1";
            string playerName = TibProxy.gameState.MyPlayer.Name;

            // The player's name fills the {0} placeholder in the link's query string.
            string url = string.Format(buyBlackDollarLinkFmt, playerName);
            Application.OpenURL(url);
        }
    }

    public void OpenTutorial()
    {
        InlineWebBrowser.Show("http://www.studio.example/tutorial.php?mobile=1");
    }

    public void OpenForums()
    {
        InlineWebBrowser.Show("https://www.studio.example/forum/?cat=2&mobile=1");
    }

    public void OpenWiki()
    {
        InlineWebBrowser.Show("https://www.studio.example/wiki/");
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void ExitToMOTD()
    {
        // Disconnects with a logoff reason string; this dialog does not itself switch screens.
        TibProxy.Instance.Disconnect("User Logoff", true);
    }

    protected override void OnRegisterEventHandlers()
    {
    }

    protected override void OnUnRegisterEventHandlers()
    {
    }
}
