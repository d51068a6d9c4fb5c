using UnityEngine;

public class ExitGameView : MonoBehaviour
{
    void Start()
    {
        HideExitGameView();
    }

    public void ShowExitGameView()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Leaves the game: the countdown and GameManager's routines stop, and the main menu opens.
    /// </summary>
    public void ExitGame()
    {
        AudioManager.Instance.PlayClick();
        GameManager.Instance.EnableCountdown(false);
        GameManager.Instance.StopAllCoroutines();
        HideExitGameView();
        ApplicationEvents.OnViewChange(ViewList.ViewType.MainMenuView);
    }

    public void HideExitGameView()
    {
        gameObject.SetActive(false);
    }
}
