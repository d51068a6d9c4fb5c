// Stand-ins for the ad network and the analytics service: the first prints each interstitial it
// shows, the second keeps and prints each event it is sent. No network.
using System;
using System.Collections.Generic;

public static class AdsService
{
    public static void ShowInterstitial() => Console.WriteLine("ad: interstitial shown");
}

public static class AnalyticsService
{
    public static readonly List<string> Events = new List<string>();

    public static void LogEvent(string eventName)
    {
        Events.Add(eventName);
        Console.WriteLine("analytics: " + eventName);
    }
}
