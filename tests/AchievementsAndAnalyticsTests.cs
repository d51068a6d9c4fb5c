/*
 * Scene tests that play chosen words, or let a game run out, and then check the achievements, step
 * counts, best scores and analytics events held by the service stubs.
 */
using System.Linq;
using Xunit;

public class AchievementsAndAnalyticsTests : SceneTest
{
    [Fact]
    public void WordsUnlockTheirAchievements()
    {
        StartLocal(1);
        Run("PauseView Continue");
        // The first word is chosen to unlock nothing: it is short, not a palindrome, not a
        // reversed dictionary word and not two equal halves.
        PlayUntil(w => w.Length < 8 && w != Reverse(w) && !Dictionary.Contains(Reverse(w)) && w[..(w.Length / 2)] != w[(w.Length / 2)..]);
        Assert.Empty(UM_GameServices.UnlockedAchievements);

        PlayUntil(w => w.Length >= 3 && w == Reverse(w));
        Assert.Contains("achievement_palindrome", UM_GameServices.UnlockedAchievements);
        PlayUntil(w => w.Length % 2 == 0 && w[..(w.Length / 2)] == w[(w.Length / 2)..]);
        Assert.Contains("achievement_tautonym", UM_GameServices.UnlockedAchievements);
        PlayUntil(w => w.Length >= 8);
        Assert.Contains("achievement_long_word", UM_GameServices.UnlockedAchievements);
        PlayUntil(w => w != Reverse(w) && Dictionary.Contains(Reverse(w)));
        Assert.Contains("achievement_semordnilap", UM_GameServices.UnlockedAchievements);

        var used = GameManager.Instance.GetUsedWordList();
        // All three collector medals count steps as the total letters of all used words, while the
        // leaderboard keeps the longest word's length.
        Assert.All(new[] { "bronze", "silver", "gold" }, medal => Assert.Equal(used.Sum(w => w.Length), UM_GameServices.AchievementSteps["achievement_collector_" + medal]));
        Assert.Equal(used.Max(w => w.Length), UM_GameServices.BestScores["leaderboard_longest_word"]);
    }

    [Fact]
    public void GameOverAndLinksAreReported()
    {
        StartLocal(0);
        // Waiting 33 seconds lets the turn run out of time, so the events arrive in game order:
        // daily count, game over, then the two link buttons.
        Run("PauseView Continue", "wait 33", "NewGameButton MoreAps", "NewGameButton OpenFacebook");
        Assert.Equal(new[] { "daily_game_count", "singleplayer_game_over", "more_apps", "facebook" }, AnalyticsService.Events);
        Assert.Contains("open link: https://play.google.com/store/apps/developer?id=Example+Studio", output.ToString());
        Assert.Contains("open link: https://www.facebook.com/ExampleStudio/", output.ToString());
    }
}
