/*
 * Starts a tutorial by setting the first-game flag and opening the local settings view directly.
 */
using UnityEngine;

public class NewTutorialButton : MonoBehaviour
{
    private void StartNewTutorial()
    {
        AudioManager.Instance.PlayClick();
        AppManager.Instance.isFirstGame = 1;
        ApplicationEvents.OnViewChange(ViewList.ViewType.SettingsView);
    }
}
