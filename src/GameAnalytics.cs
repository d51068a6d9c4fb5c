/// <summary>
/// Reports the game's events to the analytics service.
/// </summary>
public class GameAnalytics : Singleton<GameAnalytics>
{
    /// <summary>
    /// Each Report method logs one fixed event name with no parameters, and those names are all
    /// that tells the reports apart in the analytics service.
    /// </summary>
    public void ReportDailyGameCount()
    {
        AnalyticsService.LogEvent("daily_game_count");
    }

    public void ReportMultiplayerGameOver()
    {
        AnalyticsService.LogEvent("multiplayer_game_over");
    }

    public void ReportSingleplayerGameOver()
    {
        AnalyticsService.LogEvent("singleplayer_game_over");
    }

    public void ReportMoreAps()
    {
        AnalyticsService.LogEvent("more_apps");
    }

    public void ReportFacebook()
    {
        AnalyticsService.LogEvent("facebook");
    }
}
