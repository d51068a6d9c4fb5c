/*
 * Scene tests of turn-based online matches against the in-memory game-services stub: sign-in, the
 * match list, sending a turn, taking it up as the opponent, completion on time over, expiry and
 * the bought-skip counter. PlayFirstTurn opens a new match, plays one word as the signed-in
 * player, then waits two seconds for the turn to go out.
 */
using System.Linq;
using Xunit;

public class OnlineMatchTests : SceneTest
{
    private static string PlayFirstTurn()
    {
        Run("NewGameButton ShowSettingsMultiplayer", "MultiplayerController NewMatch", "PauseView Continue");
        string word = Word();
        Play(word);
        Run("wait 2");
        return word;
    }

    [Fact]
    public void SignInListsTheMatches()
    {
        Assert.Contains("Matches: \"No matches yet\"", Run("NewGameButton ShowSettingsMultiplayer"));
        Assert.Contains("signed in as Player", output.ToString());
        UM_GameServices.CreateMatch();
        // A match created directly in the stub shows up in the list with each participant's status
        // and whose turn it is.
        Assert.Contains("1. Player (JOINED), Opponent (JOINED): Player's turn", Run("NewGameButton ShowSettingsMultiplayer"));
    }

    [Fact]
    public void FirstTurnIsSentToTheOpponent()
    {
        PlayFirstTurn();
        Assert.Equal("Wait for next player:", Text("Message"));
        Assert.Equal("Opponent", Text("NextPlayerName"));
        Assert.Contains("ad: interstitial shown", output.ToString());
        // The stub's match now names the opponent as the current participant, which the list then
        // reports.
        Assert.Equal("Opponent", UM_GameServices.Matches[0].CurrentParticipant.Id);
        Assert.Contains("Opponent's turn", Run("PauseView Continue"));
    }

    [Fact]
    public void ReopeningSaysItIsTheOpponentsTurn()
    {
        PlayFirstTurn();
        string screen = Run("PauseView Continue", "MultiplayerController OpenMatch 1");
        Assert.Contains("It is [\"Opponent\"] turn now, please wait.  Match status: Turn: 1  Participants: Player (JOINED), Opponent (JOINED)", screen);
        Assert.Contains("[SettingsMultiplayerView]", Run("ErrorMessageView Close"));
    }

    [Fact]
    public void OpponentPlaysOnFromTheSentWord()
    {
        string word = PlayFirstTurn();
        Player sent = Players[0];
        // After switching the account to Opponent, reopening match 1 loads the sent turn: the same
        // last word, turn 2, and the sender's points and time carried over.
        Run("as Opponent", "NewGameButton ShowSettingsMultiplayer", "MultiplayerController OpenMatch 1");
        Assert.Equal("It is your turn now!", Text("Message"));
        Assert.Equal("Opponent", Text("NextPlayerName"));

        string screen = Run("PauseView Continue");
        Assert.Equal(word[..^1] + "<size=+30>" + word[^1] + "</size>", Text("LastWord"));
        Assert.Equal("2", Text("TurnNumber"));
        Assert.Contains("Opponent1Points: \"" + sent.Points + "  pts\"", screen);
        Assert.Equal(sent.TimeLeft, Players[0].TimeLeft);
        Assert.Equal(new[] { word }, GameManager.Instance.GetUsedWordList());
    }

    [Fact]
    public void TimeOverCompletesTheMatch()
    {
        PlayFirstTurn();
        Run("as Opponent", "NewGameButton ShowSettingsMultiplayer", "MultiplayerController OpenMatch 1", "PauseView Continue", "wait 30");
        // Thirty seconds plus 2.5 more run the opponent's clock out, which completes the match in
        // the stub and logs a multiplayer game over.
        Assert.Contains("TimeOver: \"Opponent ran out of time!\"", Run("wait 2.5"));
        Assert.Equal(UM_TBM_MatchStatus.COMPLETED, UM_GameServices.Matches[0].Status);
        Assert.Equal(new[] { "daily_game_count", "multiplayer_game_over" }, AnalyticsService.Events);

        // After the scene is rebuilt and Player signs back in, the list shows the match as
        // completed and opening it shows the time-over result again.
        Game.Build();
        Assert.Contains("1. Player (JOINED), Opponent (JOINED): COMPLETED", Run("as Player", "NewGameButton ShowSettingsMultiplayer"));
        Assert.Contains("TimeOver: \"Opponent ran out of time!\"", Run("MultiplayerController OpenMatch 1"));
    }

    [Fact]
    public void ExpiredMatchSaysSo()
    {
        UM_GameServices.SignIn();
        UM_GameServices.CreateMatch().Status = UM_TBM_MatchStatus.EXPIRED;
        Assert.Contains("ErrorTitle: \"Match expired\"", Run("NewGameButton ShowSettingsMultiplayer", "MultiplayerController OpenMatch 1"));
    }

    [Fact]
    public void OnlineSkipsComeFromTheCounter()
    {
        Run("NewGameButton ShowSettingsMultiplayer", "MultiplayerController NewMatch", "PauseView Continue", "wait 5");
        // Online skips come from the shared counter rather than one per game, so with none left
        // the inactive button points to the shop; after AddSkips, one skip is used and the turn is
        // sent.
        Assert.Contains("Visit shop and buy more skips", Run("GameManager OnInactiveSkipClicked"));

        Run("ErrorMessageView Close", "key Escape", "ExitGameView ExitGame", "GameManager AddSkips", "NewGameButton ShowSettingsMultiplayer",
            "MultiplayerController NewMatch", "PauseView Continue");
        Assert.Contains("SkipButton: sprite skip_premium", Run("wait 5"));
        Run("GameManager SkipWord", "wait 2");
        Assert.Equal(1, GameManager.Instance.skipsNumber);
        Assert.Equal("Wait for next player:", Text("Message"));
    }
}
