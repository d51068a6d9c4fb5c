using System;

/// <summary>
/// The word achievements and the longest-word leaderboard, sent to the game services.
/// </summary>
public class AchievementsController : Singleton<AchievementsController>
{
    private readonly string PALINDROME = "achievement_palindrome";
    private readonly string TAUTONYM = "achievement_tautonym";
    private readonly string LONG_WORD = "achievement_long_word";
    private readonly string SEMORDNILAP = "achievement_semordnilap";
    private readonly string LONGEST_WORD_LEADERBOARD = "leaderboard_longest_word";
    private readonly int LONG_WORD_LENGTH = 8;

    /// <summary>
    /// A word of 3 letters or more that reads the same backwards, as "level".
    /// </summary>
    public void UnlockPalindrome(string word)
    {
        if (word.Length >= 3 && word == GetReverseWord(word))
        {
            UM_GameServices.UnlockAchievement(PALINDROME);
        }
    }

    /// <summary>
    /// A word made of two equal halves, as "tutu".
    /// </summary>
    public void UnlockTautonym(string word)
    {
        int half = word.Length / 2;
        if (word.Length > 0 && word.Length % 2 == 0 && word.Substring(0, half) == word.Substring(half))
        {
            UM_GameServices.UnlockAchievement(TAUTONYM);
        }
    }

    public void UnlockLongWord(string word)
    {
        if (word.Length >= LONG_WORD_LENGTH)
        {
            UM_GameServices.UnlockAchievement(LONG_WORD);
        }
    }

    /// <summary>
    /// A word whose reverse is another word, as "stop" and "pots".
    /// </summary>
    public void UnlockSemordnilap()
    {
        UM_GameServices.UnlockAchievement(SEMORDNILAP);
    }

    public string GetReverseWord(string word)
    {
        char[] letters = word.ToCharArray();
        Array.Reverse(letters);
        return new string(letters);
    }

    public void IncrementAchievement(string id, int steps)
    {
        UM_GameServices.IncrementAchievement(id, steps);
    }

    public void SubmitLeaderboardScore(int score)
    {
        UM_GameServices.SubmitScore(LONGEST_WORD_LEADERBOARD, score);
    }
}
