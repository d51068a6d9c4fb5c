using System.Linq;

public static class Utils
{
    /// <summary>
    /// The participant whose turn it is.
    /// </summary>
    public static UM_TBM_Participant GetPendingOpponent(UM_TBM_Match match)
    {
        return match.CurrentParticipant;
    }

    /// <summary>
    /// The participant after the current one, wrapping to the first.
    /// </summary>
    public static UM_TBM_Participant GetNextOpponent(UM_TBM_Match match)
    {
        int next = match.Participants.IndexOf(match.CurrentParticipant) + 1;
        return match.Participants[next % match.Participants.Count];
    }

    public static string GetParticipantsStatus(UM_TBM_Match match)
    {
        return string.Join(", ", match.Participants.Select(participant => participant.DisplayName + " (" + participant.Status + ")"));
    }
}
