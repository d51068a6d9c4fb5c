/*
 * Keeps the settings in static arrays, so they outlive the view and the game reads them through
 * the static getters. Each setter stores its value and redraws. ShowPlayers shows name slots 0 up
 * to playersNumber, so playersNumber counts opponents: 2 shows three players.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// The local game's settings: how many opponents (0 to 3), and each player's name and avatar.
/// </summary>
public class SettingsView : MonoBehaviour
{
    /// <summary>
    /// Counts opponents, not players: 0 leaves only the first player shown.
    /// </summary>
    private static int playersNumber = 0;
    private static readonly string[] playerNames = { "Player 1", "Player 2", "Player 3", "Player 4" };
    private static readonly int[] playerAvatars = { 0, 1, 2, 3 };

    [SerializeField]
    private TextMeshProUGUI[] playerNameTexts;
    [SerializeField]
    private Image[] playerAvatarImages;

    public static int GetPlayersNumber()
    {
        return playersNumber;
    }

    public static string GetPlayerName(int index)
    {
        return playerNames[index];
    }

    public static int GetPlayerAvatar(int index)
    {
        return playerAvatars[index];
    }

    public void SetPlayersNumber(int number)
    {
        playersNumber = number;
        ShowPlayers();
    }

    public void SetPlayerName(int index, string name)
    {
        playerNames[index] = name;
        ShowPlayers();
    }

    public void SetPlayerAvatar(int index, int avatar)
    {
        playerAvatars[index] = avatar;
        ShowPlayers();
    }

    void OnEnable()
    {
        ShowPlayers();
    }

    private void ShowPlayers()
    {
        for (int i = 0; i < playerNameTexts.Length; i++)
        {
            // With playersNumber 1, slots 0 and 1 show and slots 2 and 3 hide. Hidden slots still
            // get their name and sprite, so they are current when shown again.
            playerNameTexts[i].gameObject.SetActive(i <= playersNumber);
            playerNameTexts[i].text = playerNames[i];
            playerAvatarImages[i].sprite = AvatarPanel.Instance.GetAvatar(playerAvatars[i]);
        }
    }
}
