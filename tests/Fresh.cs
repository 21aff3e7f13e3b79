using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Fresh stand-in state for each test: no objects, cleared PlayerPrefs, empty analytics.
public static class Fresh
{
    public static void Start(int seed = 1)
    {
        File.Delete("PlayerPrefs.txt");
        EngineHost.Reset();
        EngineHost.Seed(seed);
        GA_Queue.Items.Clear();
        GoogleAnalytics.Client.Hits.Clear();
        GiftizBinding.giftizButtonState = GiftizBinding.GiftizButtonState.NAKED;
    }
}
