using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PauseView : MonoBehaviour
{
    public static string messegeText;
    public static string playerNameText;
    public static int playerAvatarIndex;

    [SerializeField]
    private TextMeshProUGUI messege;
    [SerializeField]
    private TextMeshProUGUI playerName;
    [SerializeField]
    private Image playerAvatar;

    /// <summary>
    /// Shows what the game set before opening the view; an avatar index below -1 shows none.
    /// </summary>
    void OnEnable()
    {
        messege.text = messegeText;
        playerName.text = playerNameText;
        playerAvatar.sprite = playerAvatarIndex < -1 ? GameManager.Instance.transparency : AvatarPanel.Instance.GetAvatar(playerAvatarIndex);
    }

    /// <summary>
    /// Starts the round while a turn is going; after an online turn was sent, goes back to the
    /// list of matches.
    /// </summary>
    public void Continue()
    {
        AudioManager.Instance.PlayClick();

        if (GameManager.Instance.isTurnGoing)
        {
            ApplicationEvents.OnViewChange(ViewList.ViewType.GameView);
            ApplicationEvents.OnRoundStart();
        }
        else
        {
            ApplicationEvents.OnViewChange(ViewList.ViewType.SettingsMultiplayerView);
        }
    }
}
