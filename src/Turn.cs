/*
 * Serializable record of one turn's points, time and turn number.
 */
using System;

[Serializable]
public class Turn
{
    public int points;
    public float time;
    public int turn;

    public Turn(int points, float time, int turn)
    {
        this.points = points;
        this.time = time;
        this.turn = turn;
    }
}
