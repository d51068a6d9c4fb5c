/*
 * Keeps an online match's whole state in one static Instance, serialized as UTF-8 JSON through
 * JsonUtility to become the match's data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The state of an online match, sent as the match's data.
/// </summary>
[Serializable]
public class MultiplayerGameData
{
    /// <summary>
    /// This is replaced by a new object whenever a match opens, so a reference kept from an earlier
    /// match goes stale.
    /// </summary>
    public static MultiplayerGameData Instance = new MultiplayerGameData();

    public Player[] players = new Player[0];
    public List<string> usedWords = new List<string>();
    public List<Turn> turnHistory = new List<Turn>();
    public string lastWord = string.Empty;
    public int currentTurn;
    public bool gameOver;
    public int looserPlayerIndex;

    /// <summary>
    /// Stores the given references rather than copies, and leaves gameOver and looserPlayerIndex
    /// unchanged.
    /// </summary>
    public void SetData(Player[] players, List<string> usedWords, List<Turn> turnHistory, string lastWord, int currentTurn)
    {
        this.players = players;
        this.usedWords = usedWords;
        this.turnHistory = turnHistory;
        this.lastWord = lastWord;
        this.currentTurn = currentTurn;
    }

    public int GetPlayerIndex(string participantId)
    {
        // Returns -1 when no player has this participant id.
        return Array.FindIndex(players, player => player.MultiplayerParticipantId == participantId);
    }

    public byte[] ToBytes()
    {
        return Encoding.UTF8.GetBytes(JsonUtility.ToJson(this));
    }

    public static MultiplayerGameData FromBytes(byte[] data)
    {
        return JsonUtility.FromJson<MultiplayerGameData>(Encoding.UTF8.GetString(data));
    }
}
