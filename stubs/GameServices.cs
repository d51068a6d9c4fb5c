// Stand-in for the game-services plug-in (the UM_ types), with the sign-in service and the game's
// server behind it: a plain in-memory service. It signs in the device's account, keeps turn-based
// matches, unlocked achievements, achievement steps and leaderboard scores. No network, no clock.
using System;
using System.Collections.Generic;
using System.Linq;

public enum UM_TBM_MatchStatus
{
    ACTIVE,
    COMPLETED,
    EXPIRED,
}

public class UM_TBM_Participant
{
    public string Id;
    public string DisplayName;
    public string Status = "JOINED";
}

public class UM_TBM_Match
{
    public string Id;
    public UM_TBM_MatchStatus Status = UM_TBM_MatchStatus.ACTIVE;
    public UM_TBM_Participant CurrentParticipant;
    public List<UM_TBM_Participant> Participants = new List<UM_TBM_Participant>();
    public byte[] Data = new byte[0];
}

public static class UM_GameServices
{
    /// <summary>The account this device signs in with: a setting of the device.</summary>
    public static string DeviceAccount = "Player";
    public static string SignedInPlayer { get; private set; }
    public static readonly List<UM_TBM_Match> Matches = new List<UM_TBM_Match>();
    public static readonly HashSet<string> UnlockedAchievements = new HashSet<string>();
    public static readonly Dictionary<string, int> AchievementSteps = new Dictionary<string, int>();
    public static readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();

    public static void SignIn()
    {
        SignedInPlayer = DeviceAccount;
        Console.WriteLine("game services: signed in as " + SignedInPlayer);
    }

    /// <summary>A match of the signed-in player and one auto-matched opponent; the creator moves first.</summary>
    public static UM_TBM_Match CreateMatch()
    {
        var match = new UM_TBM_Match { Id = (Matches.Count + 1).ToString() };
        match.Participants.Add(new UM_TBM_Participant { Id = SignedInPlayer, DisplayName = SignedInPlayer });
        match.Participants.Add(new UM_TBM_Participant { Id = "Opponent", DisplayName = "Opponent" });
        match.CurrentParticipant = match.Participants[0];
        Matches.Add(match);
        return match;
    }

    public static List<UM_TBM_Match> LoadMatches()
    {
        return Matches.Where(m => m.Participants.Any(p => p.Id == SignedInPlayer)).ToList();
    }

    public static void TakeTurn(UM_TBM_Match match, byte[] data, string nextParticipantId)
    {
        match.Data = data;
        match.CurrentParticipant = match.Participants.First(p => p.Id == nextParticipantId);
    }

    public static void FinishMatch(UM_TBM_Match match, byte[] data)
    {
        match.Data = data;
        match.Status = UM_TBM_MatchStatus.COMPLETED;
    }

    public static void UnlockAchievement(string id)
    {
        UnlockedAchievements.Add(id);
    }

    public static void IncrementAchievement(string id, int steps)
    {
        AchievementSteps[id] = AchievementSteps.GetValueOrDefault(id) + steps;
    }

    public static void SubmitScore(string leaderboardId, long score)
    {
        BestScores[leaderboardId] = Math.Max(BestScores.GetValueOrDefault(leaderboardId), score);
    }
}
