// Stand-in for the Google Analytics plug-in, a small working replacement with no server: event hits
// are kept in the order they are sent.
using System.Collections.Generic;

public static class GoogleAnalytics
{
    public static readonly GoogleAnalyticsClient Client = new GoogleAnalyticsClient();

    public static void StartTracking()
    {
    }
}

public class GoogleAnalyticsClient
{
    public class Hit
    {
        public string Category;
        public string Action;
        public string Label;
        public int Value;
    }

    public readonly List<Hit> Hits = new List<Hit>();

    public void SendEventHit(string category, string action, string label, int value)
    {
        Hits.Add(new Hit { Category = category, Action = action, Label = label, Value = value });
    }
}
