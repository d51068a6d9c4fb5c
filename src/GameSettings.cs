/// <summary>
/// Tuning constants: the starting time in seconds, and the bonus points and bonus seconds.
/// </summary>
public static class GameSettings
{
    public const float PlayerBaseTime = 30f;
    public const int BonusPoints = 2;
    public const float BonusTime = 3f;
}
