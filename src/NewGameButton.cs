/*
 * Button handlers for the menu screens: most play the click sound, then switch views through
 * ApplicationEvents.OnViewChange, play a panel animation, or report to analytics and open an
 * external page. RestartGame and ShowSettings choose between the local and online settings views.
 * ShowSettingsLocal and ShowSettingsMultiplayer store that choice in MainMenuView's
 * gameModeSwitch, so a later ShowSettings call takes the same branch. StartNewGame sets the game
 * mode before starting the game.
 */
using UnityEngine;

public class NewGameButton : MonoBehaviour
{
    public void RestartGame()
    {
        AudioManager.Instance.PlayClick();

        // Every mode except Online goes through ShowSettings, which can still open the online view
        // if the switch holds Online.
        if (GameManager.Instance.CurrentGameMode != GameManager.GameMode.Online)
        {
            ShowSettings();
        }
        else
        {

            ShowSettingsMultiplayer();
        }
    }

    public void ShowPlayModePanel()
    {
        AudioManager.Instance.PlayClick();
        MainMenuView.Instance.playModeAnim.Play("playModePanelShow");
    }

    public void HidePlayModePanel()
    {
        AudioManager.Instance.PlayClick();
        MainMenuView.Instance.playModeAnim.Play("playModePanelHide");
    }

    public void StartNewGame()
    {
        // A player count above zero selects Multiplayer; zero or less selects Singleplayer.
        if (SettingsView.GetPlayersNumber() > 0)
        {
            GameManager.Instance.CurrentGameMode = GameManager.GameMode.Multiplayer;
        }
        else
        {
            GameManager.Instance.CurrentGameMode = GameManager.GameMode.Singleplayer;
        }
        // The mode must already be set when StartGame runs.
        GameManager.Instance.StartGame();
    }

    public void StartNewTutorial()
    {
        // The flag set to 1 forces ShowSettings onto the local branch.
        AppManager.Instance.isFirstGame = 1;
        ShowSettings();
    }

    public void ShowMainMenu()
    {
        AudioManager.Instance.PlayClick();
        ApplicationEvents.OnViewChange(ViewList.ViewType.MainMenuView);
    }

    public void ShowSettings()
    {
        // The flag overrides the switch: with the switch at Online and isFirstGame at 1, local
        // settings still open.
        if (MainMenuView.Instance.gameModeSwitch == MainMenuView.SwitchState.Local || AppManager.Instance.isFirstGame == 1)
        {
            ShowSettingsLocal();
        }
        else
        {
            ShowSettingsMultiplayer();
        }
    }

    public void ShowSettingsLocal()
    {
        MainMenuView.Instance.gameModeSwitch = MainMenuView.SwitchState.Local;
        AudioManager.Instance.PlayClick();
        ApplicationEvents.OnViewChange(ViewList.ViewType.SettingsView);
    }

    public void ShowSettingsMultiplayer()
    {
        MainMenuView.Instance.gameModeSwitch = MainMenuView.SwitchState.Online;
        AudioManager.Instance.PlayClick();
        ApplicationEvents.OnViewChange(ViewList.ViewType.SettingsMultiplayerView);
        // Login is requested only after the online settings view has been shown.
        MultiplayerController.Instance.LogIn();
    }

    public void ShowWordList()
    {
        AudioManager.Instance.PlayClick();
        ApplicationEvents.OnViewChange(ViewList.ViewType.WordListView);
    }

    public void ShowGameOver()
    {
        AudioManager.Instance.PlayClick();
        ApplicationEvents.OnViewChange(ViewList.ViewType.GameOverView);
    }

    public void MoreAps()
    {
        AudioManager.Instance.PlayClick();
        GameAnalytics.Instance.ReportMoreAps();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
    }

    public void OpenFacebook()
    {
        AudioManager.Instance.PlayClick();
        GameAnalytics.Instance.ReportFacebook();
        Application.OpenURL("https://www.facebook.com/ExampleStudio/");
    }

    public void OpenStarsShopView()
    {
        AudioManager.Instance.PlayClick();
        ApplicationEvents.OnViewChange(ViewList.ViewType.StarsShopView);
    }
}
