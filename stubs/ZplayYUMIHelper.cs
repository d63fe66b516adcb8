// Plain stand-in for the ad SDK: no ad is shown; each call is logged and kept in the list, and a
// rewarded video counts as watched at once.
using System;
using System.Collections.Generic;

namespace ZplayYUMI
{
    public class ZplayYUMIHelper
    {
        public static ZplayYUMIHelper Instance = new ZplayYUMIHelper();

        public List<string> shown = new List<string>();

        public void ShowBannel()
        {
            Show("banner");
        }

        public void ShowInterstitial()
        {
            Show("interstitial");
        }

        public void ShowMedia(Action rewarded)
        {
            Show("rewarded video");
            rewarded();
        }

        private void Show(string kind)
        {
            shown.Add(kind);
            Console.WriteLine("Ad: " + kind + " shown");
        }
    }
}
