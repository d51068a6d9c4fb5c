using System.Linq;
using UnityEngine;
using TMPro;

/// <summary>
/// Opens when a player's time is over and lists every player's points. In an online game the
/// player who ran out of time is read from the match's data.
/// </summary>
public class GameOverView : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI resultsText;
    [SerializeField]
    private TextMeshProUGUI looserText;

    private int looserPlayerIndex;
    private readonly string LOOSER = "{0} ran out of time!";

    void Start()
    {
        ApplicationEvents.OnTimeOver += ShowGameOver;
    }

    private void OnDestroy()
    {
        ApplicationEvents.OnTimeOver -= ShowGameOver;
    }

    private void ShowGameOver(int playerIndex)
    {
        looserPlayerIndex = playerIndex;
        ApplicationEvents.OnViewChange(ViewList.ViewType.GameOverView);
    }

    void OnEnable()
    {
        if (GameManager.Instance.CurrentGameMode == GameManager.GameMode.Online)
        {
            looserPlayerIndex = MultiplayerGameData.Instance.looserPlayerIndex;
        }

        Player[] players = GameManager.Instance.Players;
        resultsText.text = string.Join("\n", players.Select(player => player.Name + ": " + player.Points + " pts"));
        looserText.text = string.Format(LOOSER, players[looserPlayerIndex].Name);
    }
}
