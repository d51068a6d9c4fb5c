using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

/// <summary>
/// Online turn-based matches: signs in, lists the player's matches, opens one in GameManager and
/// sends each finished turn.
/// </summary>
public class MultiplayerController : Singleton<MultiplayerController>
{
    [SerializeField]
    private TextMeshProUGUI matchesText;

    public bool myTurn;
    public UM_TBM_Match match;

    private List<UM_TBM_Match> matches = new List<UM_TBM_Match>();
    private readonly string MATCH_LINE = "{0}. {1}: {2}";
    private readonly string MATCH_TURN = "{0}'s turn";
    private readonly string NO_MATCHES = "No matches yet";

    void Start()
    {
        ApplicationEvents.OnTimeOver += OnTimeOver;
    }

    private void OnDestroy()
    {
        ApplicationEvents.OnTimeOver -= OnTimeOver;
    }

    public void LogIn()
    {
        UM_GameServices.SignIn();
        ShowMatches();
    }

    public void NewMatch()
    {
        AudioManager.Instance.PlayClick();
        UM_GameServices.CreateMatch();
        ShowMatches();
        OpenMatch(matches.Count);
    }

    /// <summary>
    /// Opens the match with this number in the list. A match with no data yet starts with a
    /// player for each participant.
    /// </summary>
    public void OpenMatch(int number)
    {
        match = matches[number - 1];
        myTurn = match.CurrentParticipant.Id == UM_GameServices.SignedInPlayer;

        if (match.Data.Length == 0)
        {
            MultiplayerGameData.Instance = new MultiplayerGameData();
            MultiplayerGameData.Instance.players = match.Participants.Select((participant, i) =>
                new Player(i, participant.DisplayName, GameSettings.PlayerBaseTime, 0, Player.PlayerType.Human, 0) { MultiplayerParticipantId = participant.Id }).ToArray();
        }
        else
        {
            MultiplayerGameData.Instance = MultiplayerGameData.FromBytes(match.Data);
        }

        GameManager.Instance.StartMultiplayerGame(match);
    }

    /// <summary>
    /// Sends MultiplayerGameData: the turn passes to the next participant, or the match finishes
    /// when the game is over.
    /// </summary>
    public void EndTurn()
    {
        byte[] data = MultiplayerGameData.Instance.ToBytes();

        if (MultiplayerGameData.Instance.gameOver)
        {
            UM_GameServices.FinishMatch(match, data);
        }
        else
        {
            UM_GameServices.TakeTurn(match, data, Utils.GetNextOpponent(match).Id);
        }

        myTurn = false;
        ShowMatches();
    }

    private void OnTimeOver(int playerIndex)
    {
        if (GameManager.Instance.CurrentGameMode == GameManager.GameMode.Online)
        {
            EndTurn();
        }
    }

    private void ShowMatches()
    {
        matches = UM_GameServices.LoadMatches();
        var lines = matches.Select((m, i) => string.Format(MATCH_LINE, i + 1, Utils.GetParticipantsStatus(m),
            m.Status == UM_TBM_MatchStatus.ACTIVE ? string.Format(MATCH_TURN, Utils.GetPendingOpponent(m).DisplayName) : m.Status.ToString()));
        matchesText.text = matches.Count == 0 ? NO_MATCHES : string.Join("\n", lines);
    }
}
