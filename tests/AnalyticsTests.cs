/*
 * Checks that the two analytics components register their keys after one frame and then turn
 * purchase pack indexes and stage starts into tracking events. Each PaymentCheck call on
 * AppsFlyerManager records a purchase event and a level-achieved event, and each call on
 * FlurryManager records one payment string, so the asserts read the recorded lists in pairs and by
 * index. Engine.Reset and PlayerPrefs.DeleteAll run first because the recorded event lists are
 * static and would otherwise hold entries from earlier tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class AnalyticsTests
{
    /// <summary>
    /// Pack sizes and their USD prices for pack indexes 0 to 5; entry i of each array belongs to
    /// the same pack.
    /// </summary>
    private static readonly string[] packs = { "100", "600", "1500", "3500", "10000", "30000" };
    private static readonly string[] prices = { "0.99", "4.99", "9.99", "19.99", "49.99", "99.99" };

    [Fact]
    public void PaymentAndStageStartsReachBothAnalytics()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        GameObject analytics = new GameObject("Analytics");
        AppsFlyerManager appsFlyerManager = analytics.AddComponent<AppsFlyerManager>();
        TORVONO.FlurryManager flurryManager = analytics.AddComponent<TORVONO.FlurryManager>();
        flurryManager.androidID = "ANDROID_KEY";
        // The app id and session key are only checked after a frame has run, since the components
        // pick them up during that frame.
        Engine.Frame(1f / 60f);
        Assert.Equal("YOUR_APP_ID", AppsFlyer.appID);
        Assert.Equal("ANDROID_KEY", FlurryAnalytics.Instance.sessionKey);

        // Index 6 is past the six packs, yet the seven calls yield exactly 12 AppsFlyer events and
        // 6 payments, so an out-of-range index records nothing.
        for (int i = 0; i < 7; i++)
        {
            appsFlyerManager.PaymentCheck(i);
            flurryManager.PaymentCheck(i);
        }

        Assert.Equal(12, AppsFlyer.events.Count);
        Assert.Equal(6, FlurryAnalyticsAndroid.payments.Count);
        for (int i = 0; i < 6; i++)
        {
            // Events come in pairs per pack, purchase at 2i and level-achieved at 2i + 1; for i =
            // 2 that is events 4 and 5, both carrying gem_1500 and 9.99, and payment 2 ends with
            // neonbrick_iap_03 1 9.99 USD.
            KeyValuePair<string, Dictionary<string, string>> purchase = AppsFlyer.events[2 * i];
            KeyValuePair<string, Dictionary<string, string>> content = AppsFlyer.events[2 * i + 1];
            Assert.Equal("purchase", purchase.Key);
            Assert.Equal("gem_" + packs[i], purchase.Value["name"]);
            Assert.Equal(prices[i], purchase.Value["revenue"]);
            Assert.Equal("af_level_achieved", content.Key);
            Assert.Equal("gem_" + packs[i], content.Value["af_content_id"]);
            Assert.Equal(prices[i], content.Value["af_revenue"]);
            Assert.Equal("GEM_" + packs[i] + " neonbrick_iap_0" + (i + 1) + " 1 " + prices[i] + " USD", FlurryAnalyticsAndroid.payments[i]);
        }

        // Stage index 0 is reported as the endless-mode start and any other index as that numbered
        // stage's start, which events 12 and 13 and the Flurry list confirm.
        appsFlyerManager.StartStageCheck(0);
        appsFlyerManager.StartStageCheck(3);
        flurryManager.StartStageCheck(0);
        flurryManager.StartStageCheck(3);
        Assert.Equal("endless_mode_start", AppsFlyer.events[12].Key);
        Assert.Equal("stage_3", AppsFlyer.events[13].Value["stage_mode_start"]);
        Assert.Equal(new List<string> { "ENDLESS_MODE_START", "STAGE_3_START" }, FlurryAnalytics.Instance.events);
    }
}
