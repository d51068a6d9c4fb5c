using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds the example's scene anew for each test and plays it with the example's commands.
/// The stand-ins' prints are kept in output.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected static readonly string[] Dictionary = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "en_v2.txt")).Split('\n');
    protected readonly StringWriter output = new StringWriter();
    private readonly TextWriter console = Console.Out;

    protected SceneTest()
    {
        if (GameManager.Instance != null)
        {
            GameManager.Instance.EnableCountdown(false);
        }
        PlayerPrefs.DeleteAll();
        UM_GameServices.Matches.Clear();
        UM_GameServices.UnlockedAchievements.Clear();
        UM_GameServices.AchievementSteps.Clear();
        UM_GameServices.BestScores.Clear();
        UM_GameServices.DeviceAccount = "Player";
        AnalyticsService.Events.Clear();
        UnityEngine.Random.InitState(5);
        Console.SetOut(output);
        Game.Build();
    }

    public void Dispose()
    {
        Console.SetOut(console);
    }

    protected static string Run(params string[] commands)
    {
        string screen = null;
        foreach (string command in commands)
        {
            screen = Game.Run(command);
        }
        return screen;
    }

    protected static string Text(string name)
    {
        return Game.Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    protected static Player[] Players => GameManager.Instance.Players;

    protected static char LastLetter => Regex.Match(Text("LastWord"), @"(\w)</size>$").Groups[1].Value[0];

    protected static void StartLocal(int opponents)
    {
        Run("NewGameButton ShowSettings", "SettingsView SetPlayersNumber " + opponents, "NewGameButton StartNewGame");
    }

    /// <summary>The unused dictionary words that begin with the last letter.</summary>
    private static IEnumerable<string> Unused()
    {
        char letter = LastLetter;
        return Dictionary.Where(w => w[0] == letter && !GameManager.Instance.GetUsedWordList().Contains(w));
    }

    protected static string Word(Func<string, bool> wanted = null)
    {
        return Unused().First(wanted ?? (_ => true));
    }

    protected static string Play(string word)
    {
        return Run("type " + word, "GameManager SubmitWord");
    }

    protected static string Reverse(string word)
    {
        return new string(word.Reverse().ToArray());
    }

    /// <summary>
    /// Hot-seat: plays turn after turn until a wanted word is played, through a word that leads to
    /// a letter that has one where the last letter has none.
    /// </summary>
    protected static void PlayUntil(Func<string, bool> wanted)
    {
        string word;
        do
        {
            word = Unused().FirstOrDefault(wanted) ?? Word(w => Dictionary.Any(next => next[0] == w[^1] && wanted(next)));
            Play(word);
            Run("wait 2", "PauseView Continue");
        } while (!wanted(word));
    }

    /// <summary>
    /// The computer's last turn cost it letters times perLetter and the three frames it thinks,
    /// less its bonus time.
    /// </summary>
    protected static void AssertComputerSpent(float perLetter)
    {
        string word = GameManager.Instance.GetUsedWordList().Last();
        int bonusLetters = word.Count(letter => letter == Text("BonusTimeLetter")[0]);
        Assert.Equal(GameSettings.PlayerBaseTime - word.Length * perLetter - 3 * 0.1f + bonusLetters * GameSettings.BonusTime, Players[1].TimeLeft, 3);
    }
}
