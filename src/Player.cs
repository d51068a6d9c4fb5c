/*
 * Holds one player's state for a game. It is serializable so it travels in MultiplayerGameData's
 * JSON, and it stores an average letter time in PlayerPrefs.
 */
using System;
using UnityEngine;

[Serializable]
public class Player
{
    public enum PlayerType
    {
        Human,
        Computer,
    }

    public string Name;
    public int Points;
    public float TimeLeft;
    public int AvatarIndex;
    public PlayerType Type;
    public int Skips;
    public float AvarageLetterTime;
    public string MultiplayerParticipantId;

    /// <summary>
    /// All players share this one key, so the saved average belongs to the device rather than to
    /// any player.
    /// </summary>
    private const string AVARAGE_LETTER_TIME_PREF = "avarageLetterTime";

    public Player(int avatarIndex, string name, float timeLeft, int points, PlayerType type, int skips)
    {
        AvatarIndex = avatarIndex;
        Name = name;
        TimeLeft = timeLeft;
        Points = points;
        Type = type;
        Skips = skips;
    }

    public void SaveAvarageLetterTime()
    {
        // Only the current field value is saved. Loading returns the stored value without setting
        // the field.
        PlayerPrefs.SetFloat(AVARAGE_LETTER_TIME_PREF, AvarageLetterTime);
    }

    /// <summary>
    /// One second a letter until a time has been saved.
    /// </summary>
    public float LoadAvarageLetterTime()
    {
        return PlayerPrefs.GetFloat(AVARAGE_LETTER_TIME_PREF, 1f);
    }
}
