using UnityEngine;

/// <summary>
/// Shows the one view that OnViewChange names and hides the others; the main menu comes first.
/// </summary>
public class ViewList : MonoBehaviour
{
    public enum ViewType
    {
        MainMenuView,
        SettingsView,
        SettingsMultiplayerView,
        GameView,
        PauseView,
        GameOverView,
        WordListView,
        StarsShopView,
    }

    [SerializeField]
    private GameObject[] views;

    void Start()
    {
        ApplicationEvents.OnViewChange += ShowView;
        ShowView(ViewType.MainMenuView);
    }

    private void OnDestroy()
    {
        ApplicationEvents.OnViewChange -= ShowView;
    }

    private void ShowView(ViewType viewType)
    {
        for (int i = 0; i < views.Length; i++)
        {
            views[i].SetActive(i == (int)viewType);
        }
    }
}
