using System;

/// <summary>
/// Messages between the parts of the game. Each starts as an empty delegate, so raising one that
/// nobody listens to does nothing.
/// </summary>
public static class ApplicationEvents
{
    public static Action OnRoundStart = delegate { };
    public static Action<ViewList.ViewType> OnViewChange = delegate { };
    public static Action<string, string, ViewList.ViewType> OnShowErrorMessage = delegate { };
    public static Action OnHidePointsPopup = delegate { };
    public static Action<string> OnLoadingStart = delegate { };
    public static Action OnLoadingEnd = delegate { };
    public static Action<int> OnTimeOver = delegate { };
}
