using UnityEngine;

namespace TORVONO
{
    public class FlurryManager : MonoBehaviour
    {
        public string androidID;
        public string iosID;

        void Start()
        {
            FlurryAnalytics.Instance.SetDebugLogEnabled(true);
            FlurryAnalytics.Instance.StartSession(iosID, androidID, true);
        }

        public void StartStageCheck(int stage)
        {
#if UNITY_ANDROID
            if (stage == 0)
            {
                FlurryAnalytics.Instance.LogEvent("ENDLESS_MODE_START");
            }
            else
            {
                FlurryAnalytics.Instance.LogEvent("STAGE_" + stage.ToString() + "_START");
            }
#elif UNITY_IPHONE
            if (stage == 0)
            {
                FlurryAnalytics.Instance.LogEvent("ENDLESS_MODE_START");
            }
            else
            {
                FlurryAnalytics.Instance.LogEvent("STAGE_" + stage.ToString() + "_START");
            }
#endif
        }

        public void PaymentCheck(int num)
        {
#if UNITY_ANDROID
            if (num == 0)
            {
                FlurryAnalyticsAndroid.LogPayment("GEM_100", "neonbrick_iap_01", 1, 0.99, "USD", SystemInfo.deviceUniqueIdentifier, null);
            }
            else if (num == 1)
            {
                FlurryAnalyticsAndroid.LogPayment("GEM_600", "neonbrick_iap_02", 1, 4.99, "USD"
                    , SystemInfo.deviceUniqueIdentifier, null);
            }
            else if (num == 2)
            {
                FlurryAnalyticsAndroid.LogPayment("GEM_1500", "neonbrick_iap_03", 1, 9.99, "USD"
                    , SystemInfo.deviceUniqueIdentifier, null);
            }
            else if (num == 3)
            {
                FlurryAnalyticsAndroid.LogPayment("GEM_3500", "neonbrick_iap_04", 1, 19.99, "USD"
                    , SystemInfo.deviceUniqueIdentifier, null);
            }
            else if (num == 4)
            {
                FlurryAnalyticsAndroid.LogPayment("GEM_10000", "neonbrick_iap_05", 1, 49.99, "USD"
                    , SystemInfo.deviceUniqueIdentifier, null);
            }
            else if (num == 5)
            {
                FlurryAnalyticsAndroid.LogPayment("GEM_30000", "neonbrick_iap_06", 1, 99.99, "USD"
                    , SystemInfo.deviceUniqueIdentifier, null);
            }

#elif UNITY_IPHONE
            if (num == 0)
            {
                FlurryAnalyticsiOS.LogPaymentEvent("GEM_100", "neonbrick_iap_01", 1, 0.99, "USD", 0.396, "KR", SystemInfo.deviceUniqueIdentifier, null);
            }
            else if (num == 1)
            {
                FlurryAnalyticsiOS.LogPaymentEvent("GEM_600", "neonbrick_iap_02", 1, 4.99, "USD", 3.96, "KR"
                    , SystemInfo.deviceUniqueIdentifier, null);
            }
            else if (num == 2)
            {
                FlurryAnalyticsiOS.LogPaymentEvent("GEM_1500", "neonbrick_iap_03", 1, 9.99, "USD", 7.92, "KR"
                    , SystemInfo.deviceUniqueIdentifier, null);
            }
            else if (num == 3)
            {
                FlurryAnalyticsiOS.LogPaymentEvent("GEM_3500", "neonbrick_iap_04", 1, 19.99, "USD", 15.84, "KR"
                    , SystemInfo.deviceUniqueIdentifier, null);
            }
            else if (num == 4)
            {
                FlurryAnalyticsiOS.LogPaymentEvent("GEM_10000", "neonbrick_iap_05", 1, 49.99, "USD", 39.6, "KR"
                    , SystemInfo.deviceUniqueIdentifier, null);
            }
            else if (num == 5)
            {
                FlurryAnalyticsiOS.LogPaymentEvent("GEM_30000", "neonbrick_iap_06", 1, 99.99, "USD", 79.2, "KR"
                    , SystemInfo.deviceUniqueIdentifier, null);
            }
#endif
        }

    }
}
