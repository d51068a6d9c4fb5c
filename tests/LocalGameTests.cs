/*
 * Scene tests of local play, against the computer or in hot seat, that drive the scene through
 * text commands and read back view texts, printed sounds and player state. Each test checks one
 * rule: turn hand-over, word errors, bonus letters, the single skip, time over, the back key or
 * the menu buttons.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LocalGameTests : SceneTest
{
    [Fact]
    public void SinglePlayerTurnThenTheComputerAnswers()
    {
        StartLocal(0);
        Assert.Equal("It is your turn now!", Text("Message"));

        string screen = Run("PauseView Continue");
        Assert.Contains("[GameView]", screen);
        Assert.Contains("PlayerPoints: \"Points: 0\"", screen);
        Assert.Equal("1", Text("TurnNumber"));
        // The last word's final letter is wrapped in TextMesh Pro size tags; it is the letter the
        // next word must begin with.
        Assert.Matches(@"^\w*<size=\+30>\w</size>$", Text("LastWord"));
        Assert.NotEqual(Text("BonusPointsLetter"), Text("BonusTimeLetter"));
        Assert.Contains("TimeBar: bar 100", screen);
        // Only 0.3 seconds of play already moves the bar below 100.
        Assert.Contains("TimeBar: bar 99", Run("wait 0.3"));

        string word = Word();
        screen = Play(word);
        Assert.Contains("[Popup]", screen);
        Assert.Contains("sound: UI_Correct", output.ToString());
        Assert.Contains("Please wait", Run("wait 2"));

        screen = Run("wait 2.5");
        Assert.Contains("[PauseView]", screen);
        Assert.Equal("It is your turn now!", Text("Message"));
        // The computer's answer is the second used word, so it must start with the player's last
        // letter and score at least one point per letter.
        string answer = GameManager.Instance.GetUsedWordList()[1];
        Assert.Equal(word[^1], answer[0]);
        Assert.True(Players[1].Points >= answer.Length);
        // No pace has been stored in PlayerPrefs yet, so the computer is checked against a pace of
        // 1 per letter.
        AssertComputerSpent(1f);
    }

    [Fact]
    public void HotSeatGivesTheDeviceToTheNextPlayer()
    {
        Run("NewGameButton ShowSettings", "SettingsView SetPlayersNumber 2", "SettingsView SetPlayerName 0 Ann",
            "SettingsView SetPlayerName 1 Bob", "SettingsView SetPlayerName 2 Cy", "SettingsView SetPlayerAvatar 1 3", "NewGameButton StartNewGame");
        Assert.Equal("Give the device to:", Text("Message"));
        Assert.Equal("Ann", Text("NextPlayerName"));

        string screen = Run("PauseView Continue");
        // From Ann's seat the opponents come in turn order: Bob with the avatar set to 3, Cy with
        // avatar2, and an empty third slot shown transparent.
        Assert.Contains("Opponent1Avatar: sprite avatar3", screen);
        Assert.Contains("Opponent2Avatar: sprite avatar2", screen);
        Assert.Contains("Opponent3Avatar: sprite transparency", screen);

        Play(Word());
        screen = Run("wait 2");
        Assert.Contains("[PauseView]", screen);
        Assert.Equal("Give the device to:", Text("Message"));
        Assert.Equal("Bob", Text("NextPlayerName"));

        screen = Run("PauseView Continue");
        Assert.Contains("PlayerName: \"Bob\"", screen);
        // Once Bob has the device, Ann becomes his first opponent, shown with avatar0 and the
        // points she scored.
        Assert.Contains("Opponent1Avatar: sprite avatar0", screen);
        Assert.Contains("Opponent1Points: \"" + Players[0].Points + "  pts\"", screen);
    }

    [Fact]
    public void WrongWordsShowTheirErrorAndTheTurnGoesOn()
    {
        StartLocal(1);
        Run("PauseView Continue");
        // An empty field and a word with the wrong first letter both give the same error.
        Assert.Contains("must begin with a letter", Run("GameManager SubmitWord"));
        Assert.Contains("must begin with a letter", Play(Dictionary.First(w => w[0] != LastLetter)));
        Run("ErrorMessageView Close", "Keyboard ClearField");
        // A string that is not a word is echoed upper-cased in brackets; ClearField empties the
        // field between tries.
        Assert.Contains("[\"" + char.ToUpper(LastLetter) + "QZX\"] is not allowed", Play(LastLetter + "qzx"));
        Run("ErrorMessageView Close", "Keyboard ClearField");
        // A word that starts and ends with the same letter leaves its own first letter as the
        // required one, so replaying it passes the first-letter check and reaches the used-word
        // check.
        PlayUntil(w => w[0] == w[^1]);

        string used = GameManager.Instance.GetUsedWordList().Last();
        Assert.Contains("was already used", Play(used));
        // Four error sounds: empty field, wrong letter, unknown word and repeated word.
        Assert.Equal(4, output.ToString().Split("sound: UI_Error").Length - 1);
        Assert.Contains("[GameView]", Run("ErrorMessageView Close"));
        Assert.Contains("TimeBar", Run("wait 1"));
        // The rejected repeat is not added, so the word appears in the list only once.
        Assert.Single(GameManager.Instance.GetUsedWordList(), used);
    }

    [Fact]
    public void BonusLettersLightTheirIconsAndPay()
    {
        StartLocal(0);
        Run("PauseView Continue");
        char points = Text("BonusPointsLetter")[0], time = Text("BonusTimeLetter")[0];
        // Typing a bonus letter lights its icon and removing it turns the icon off; each lighting
        // plays one bonus sound, hence two in all.
        Assert.Contains("BonusPointsIcon", Run("type " + points));
        Assert.DoesNotContain("BonusTimeIcon", Run("Keyboard RemoveLetter"));
        Assert.DoesNotContain("BonusPointsIcon", Game.Screen());
        Assert.Contains("BonusTimeIcon", Run("type " + time));
        Assert.Equal(2, output.ToString().Split("sound: UI_Bonus").Length - 1);
        Run("Keyboard ClearField");

        // Picks the word with the most bonus-letter hits among those starting with the needed
        // letter; the next assert requires it to hold both letters.
        string word = Dictionary.Where(w => w[0] == LastLetter).OrderByDescending(w => w.Count(l => l == points || l == time)).First();
        Assert.True(word.Contains(points) && word.Contains(time));
        Run("type " + word);
        float timeLeft = Players[0].TimeLeft;
        Run("GameManager SubmitWord");
        // A word scores one point per letter plus BonusPoints for each bonus-points letter, and
        // each bonus-time letter adds BonusTime. For example, a 6-letter word with two such
        // letters scores 6 + 2 × BonusPoints.
        Assert.Equal(word.Length + word.Count(l => l == points) * GameSettings.BonusPoints, Players[0].Points);
        Assert.Equal(timeLeft + word.Count(l => l == time) * GameSettings.BonusTime, Players[0].TimeLeft, 3);
    }

    [Fact]
    public void SkipPlaysAWordOnceAGame()
    {
        StartLocal(0);
        Run("PauseView Continue");
        Assert.False(Game.Find("SkipButton").activeSelf);
        // The skip button stays hidden at first and shows the local sprite after five seconds.
        Assert.Contains("SkipButton: sprite skip_local", Run("wait 5"));

        char letter = LastLetter;
        // A skip plays a word worth +0 that still starts with the needed letter, and it uses up
        // the one local skip.
        Assert.Contains("PopupPoints: \"+0\"", Run("GameManager SkipWord"));
        Assert.Equal(letter, GameManager.Instance.GetUsedWordList()[0][0]);
        Assert.Equal(0, Players[0].Skips);

        Run("wait 4.5", "PauseView Continue");
        Assert.DoesNotContain("SkipButton:", Run("wait 6"));
        Assert.Contains("You have only one skip per game", Run("GameManager OnInactiveSkipClicked"));
    }

    [Fact]
    public void TimeOverEndsTheGameAndTheComputerLearnsThePace()
    {
        StartLocal(0);
        Run("PauseView Continue", "wait 2");
        Play(Word(w => w.Length == 5));
        float perLetter = Players[0].AvarageLetterTime;
        Run("wait 4.5", "PauseView Continue");

        // Runs one-second waits, at most sixty, until Time Over shows; 2.1 seconds later the
        // game-over view lists the computer's points and who ran out.
        Assert.Contains(Enumerable.Range(0, 60).Select(_ => Run("wait 1")), screen => screen.Contains("LoadingText: \"Time Over\""));
        string gameOver = Run("wait 2.1");
        Assert.Contains("[GameOverView]", gameOver);
        Assert.Contains("Computer: " + Players[1].Points + " pts", gameOver);
        Assert.Contains(Players[0].Name + " ran out of time!", gameOver);
        // The per-letter pace from the five-letter word is saved on game over and becomes the
        // computer's pace in the next game.
        Assert.Equal(perLetter, PlayerPrefs.GetFloat("avarageLetterTime"));

        Run("NewGameButton RestartGame", "NewGameButton StartNewGame", "PauseView Continue");
        Play(Word());
        Run("wait 4.5");
        AssertComputerSpent(perLetter);
    }

    [Fact]
    public void BackKeyOpensTheExitDialog()
    {
        StartLocal(0);
        Run("PauseView Continue");
        Assert.Contains("[ExitGameView]", Run("key Escape"));
        Assert.DoesNotContain("[ExitGameView]", Run("ExitGameView HideExitGameView"));

        Run("key Escape");
        // Leaving through the exit dialog goes back to the main menu and stops the clock: six more
        // seconds take no time and play no pop sound.
        Assert.Contains("[MainMenuView]", Run("ExitGameView ExitGame"));
        float timeLeft = Players[0].TimeLeft;
        Run("wait 6");
        Assert.Equal(timeLeft, Players[0].TimeLeft);
        Assert.DoesNotContain("sound: UI_Pop", output.ToString());
    }

    [Fact]
    public void MenuButtons()
    {
        Assert.Contains("animation playModePanelShow", Run("NewGameButton ShowPlayModePanel"));
        Assert.Contains("animation playModePanelHide", Run("NewGameButton HidePlayModePanel"));
        Assert.Contains("[SettingsView]", Run("NewGameButton ShowSettings"));
        Assert.Contains("Matches: \"No matches yet\"", Run("NewGameButton ShowSettingsMultiplayer"));
        Assert.Contains("[MainMenuView]", Run("NewGameButton ShowMainMenu"));
        Assert.Contains("[SettingsMultiplayerView]", Run("NewGameButton ShowSettings"));
        Assert.Contains("[SettingsView]", Run("NewGameButton StartNewTutorial"));
        Run("NewGameButton ShowSettingsMultiplayer");
        Assert.Contains("[SettingsView]", Run("NewGameButton ShowSettings"));
        // Starting the tutorial from its own button sets isFirstGame from 0 to 1.
        AppManager.Instance.isFirstGame = 0;
        Assert.Contains("[SettingsView]", Run("NewTutorialButton StartNewTutorial"));
        Assert.Equal(1, AppManager.Instance.isFirstGame);
        Assert.Contains("[StarsShopView]", Run("NewGameButton OpenStarsShopView"));

        StartLocal(0);
        Run("PauseView Continue");
        string word = Word();
        Play(word);
        Assert.Contains("Words: \"" + word + "\"", Run("NewGameButton ShowWordList"));
        Assert.Contains("Results: \"" + Players[0].Name + ": " + Players[0].Points, Run("NewGameButton ShowGameOver"));
        Assert.Contains("[SettingsView]", Run("NewGameButton RestartGame"));
        Assert.Contains("[GameView]", Run("GameManager StartTutorial"));
        Run("GameManager AddSkips");
        Assert.Equal(2, GameManager.Instance.skipsNumber);
    }
}
