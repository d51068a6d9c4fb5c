public class AppManager : Singleton<AppManager>
{
    /// <summary>
    /// 1 while the tutorial game is asked for: the settings then open for a local game.
    /// </summary>
    public int isFirstGame = 0;
}
