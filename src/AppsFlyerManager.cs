/*
 * Reports game events to the AppsFlyer SDK. Start configures and initialises it, StartStageCheck
 * logs which mode a stage starts in, and PaymentCheck logs a gem purchase. Each event is a string
 * dictionary built fresh per call and sent with trackRichEvent, and every value, prices included,
 * is a string. Start runs init, so the tracking methods rely on this component having started.
 */
using System.Collections.Generic;
using UnityEngine;

public class AppsFlyerManager : MonoBehaviour
{
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        // Debug logging is switched off before the key and app id are set and init is called; init
        // gets the same key again plus a callback target name.
        AppsFlyer.setIsDebug(false);
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setAppID("YOUR_APP_ID");
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY", "AppsFlyerTrackerCallbacks");
    }

    /// <summary>
    /// Stage 0 means endless mode. Any other number, negatives included, is reported as stage mode
    /// with "stage_" plus the number, so 3 gives "stage_3".
    /// </summary>
    public void StartStageCheck(int num) //선택한 스테이지 시작
    {
        if (num == 0)
        {
            Dictionary<string, string> eventValue1 = new Dictionary<string, string>();
            eventValue1.Add("game_mode", "endless_mode");
            eventValue1.Add("endless_mode_start", "1");
            AppsFlyer.trackRichEvent("endless_mode_start", eventValue1);
        }
        else
        {
            Dictionary<string, string> eventValue1 = new Dictionary<string, string>();
            eventValue1.Add("game_mode", "stage_mode");
            eventValue1.Add("stage_mode_start", "stage_" + num);
            AppsFlyer.trackRichEvent("stage_mode_start", eventValue1);
        }
    }

    /// <summary>
    /// Maps a pack index to a fixed gem pack and USD price: 0 is gem_100 at 0.99, 1 is gem_600 at
    /// 4.99, 2 is gem_1500 at 9.99, 3 is gem_3500 at 19.99, 4 is gem_10000 at 49.99 and 5 is
    /// gem_30000 at 99.99. Any other index sends nothing. Each pack sends two events that carry the
    /// same product and price.
    /// </summary>
    public void PaymentCheck(int num)
    {
        if (num == 0)
        {
            // The first event is a "purchase" event with plain keys name, revenue, currency and
            // quantity, and quantity is always 1.
            Dictionary<string, string> eventValue1 = new Dictionary<string, string>();
            eventValue1.Add("name", "gem_100");
            eventValue1.Add("revenue", "0.99");
            eventValue1.Add("currency", "USD");
            eventValue1.Add("quantity", "1");
            AppsFlyer.trackRichEvent("purchase", eventValue1);

            // The second event repeats the product and price under af_-prefixed keys and is sent
            // as "af_level_achieved". Every branch builds this same pair and changes only the pack
            // name and price, so changing a pack means editing both dictionaries.
            Dictionary<string, string> eventValue2 = new Dictionary<string, string>();
            eventValue2.Add("af_content_id", "gem_100");
            eventValue2.Add("af_content_type", "gem");
            eventValue2.Add("af_revenue", "0.99");
            eventValue2.Add("af_currency", "USD");
            AppsFlyer.trackRichEvent("af_level_achieved", eventValue2);
        }
        else if (num == 1)
        {
            Dictionary<string, string> eventValue1 = new Dictionary<string, string>();
            eventValue1.Add("name", "gem_600");
            eventValue1.Add("revenue", "4.99");
            eventValue1.Add("currency", "USD");
            eventValue1.Add("quantity", "1");
            AppsFlyer.trackRichEvent("purchase", eventValue1);

            Dictionary<string, string> eventValue2 = new Dictionary<string, string>();
            eventValue2.Add("af_content_id", "gem_600");
            eventValue2.Add("af_content_type", "gem");
            eventValue2.Add("af_revenue", "4.99");
            eventValue2.Add("af_currency", "USD");
            AppsFlyer.trackRichEvent("af_level_achieved", eventValue2);
        }
        else if (num == 2)
        {
            Dictionary<string, string> eventValue1 = new Dictionary<string, string>();
            eventValue1.Add("name", "gem_1500");
            eventValue1.Add("revenue", "9.99");
            eventValue1.Add("currency", "USD");
            eventValue1.Add("quantity", "1");
            AppsFlyer.trackRichEvent("purchase", eventValue1);

            Dictionary<string, string> eventValue2 = new Dictionary<string, string>();
            eventValue2.Add("af_content_id", "gem_1500");
            eventValue2.Add("af_content_type", "gem");
            eventValue2.Add("af_revenue", "9.99");
            eventValue2.Add("af_currency", "USD");
            AppsFlyer.trackRichEvent("af_level_achieved", eventValue2);
        }
        else if (num == 3)
        {
            Dictionary<string, string> eventValue1 = new Dictionary<string, string>();
            eventValue1.Add("name", "gem_3500");
            eventValue1.Add("revenue", "19.99");
            eventValue1.Add("currency", "USD");
            eventValue1.Add("quantity", "1");
            AppsFlyer.trackRichEvent("purchase", eventValue1);

            Dictionary<string, string> eventValue2 = new Dictionary<string, string>();
            eventValue2.Add("af_content_id", "gem_3500");
            eventValue2.Add("af_content_type", "gem");
            eventValue2.Add("af_revenue", "19.99");
            eventValue2.Add("af_currency", "USD");
            AppsFlyer.trackRichEvent("af_level_achieved", eventValue2);
        }
        else if (num == 4)
        {
            Dictionary<string, string> eventValue1 = new Dictionary<string, string>();
            eventValue1.Add("name", "gem_10000");
            eventValue1.Add("revenue", "49.99");
            eventValue1.Add("currency", "USD");
            eventValue1.Add("quantity", "1");
            AppsFlyer.trackRichEvent("purchase", eventValue1);

            Dictionary<string, string> eventValue2 = new Dictionary<string, string>();
            eventValue2.Add("af_content_id", "gem_10000");
            eventValue2.Add("af_content_type", "gem");
            eventValue2.Add("af_revenue", "49.99");
            eventValue2.Add("af_currency", "USD");
            AppsFlyer.trackRichEvent("af_level_achieved", eventValue2);
        }
        else if (num == 5)
        {
            Dictionary<string, string> eventValue1 = new Dictionary<string, string>();
            eventValue1.Add("name", "gem_30000");
            eventValue1.Add("revenue", "99.99");
            eventValue1.Add("currency", "USD");
            eventValue1.Add("quantity", "1");
            AppsFlyer.trackRichEvent("purchase", eventValue1);

            Dictionary<string, string> eventValue2 = new Dictionary<string, string>();
            eventValue2.Add("af_content_id", "gem_30000");
            eventValue2.Add("af_content_type", "gem");
            eventValue2.Add("af_revenue", "99.99");
            eventValue2.Add("af_currency", "USD");
            AppsFlyer.trackRichEvent("af_level_achieved", eventValue2);
        }
    }
}
