// Stand-in for the GameAnalytics SDK, a small working replacement with no server: design events and
// user records are queued in order and kept.
using System;
using System.Collections;
using System.Collections.Generic;

public static class GA
{
    public static readonly GA_API API = new GA_API();

    public static void LogWarning(string message)
    {
        Console.Error.WriteLine("Warning: " + message);
    }
}

public class GA_API
{
    public readonly GA_Design Design = new GA_Design();
}

public class GA_Design
{
    public void NewEvent(string eventName)
    {
        Queue(eventName, null);
    }

    public void NewEvent(string eventName, float eventValue)
    {
        Queue(eventName, eventValue);
    }

    private static void Queue(string eventName, float? eventValue)
    {
        var item = new Hashtable();
        item.Add("event_id", eventName);
        if (eventValue.HasValue)
        {
            item.Add("value", eventValue.Value);
        }
        GA_Queue.AddItem(item, GA_Submit.CategoryType.GA_Event, false);
    }
}

public class GA_Submit
{
    public enum CategoryType
    {
        GA_Event,
        GA_User
    }
}

public static class GA_Queue
{
    public class Item
    {
        public Hashtable Parameters;
        public GA_Submit.CategoryType Type;
        public bool Stack;
    }

    /// <summary>
    /// Nothing is ever sent or removed here, so the list only grows. The real queue submits its
    /// items to the GameAnalytics servers and drops them once sent.
    /// </summary>
    public static readonly List<Item> Items = new List<Item>();

    public static void AddItem(Hashtable parameters, GA_Submit.CategoryType type, bool stack)
    {
        Items.Add(new Item { Parameters = parameters, Type = type, Stack = stack });
    }
}

public static class GA_ServerFieldTypes
{
    public enum FieldType
    {
        Gender,
        Birth_year,
        Friend_Count,
        Ios_id,
        Android_id,
        Platform,
        Device,
        Os,
        OsVersion,
        Sdk,
        InstallPublisher,
        InstallSite,
        InstallCampaign,
        InstallAdgroup,
        InstallAd,
        InstallKeyword,
        FacebookID,
        AndroidAdID
    }

    public static readonly Dictionary<FieldType, string> Fields = new Dictionary<FieldType, string>();

    static GA_ServerFieldTypes()
    {
        foreach (FieldType type in Enum.GetValues(typeof(FieldType)))
        {
            Fields[type] = type.ToString().ToLowerInvariant();
        }
    }
}
