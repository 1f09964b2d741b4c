// Stand-in for the Heyzap SDK's rewarded (incentivized) ads (the ad service isn't available here):
// no ad is ever ready until a test calls MakeReadyForTest; a ready ad, shown, is used up and at
// once reported to the display listener as watched to the end.
using System.Collections.Generic;

namespace Heyzap
{
    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string state, string tag);

        static AdDisplayListener listener;
        static readonly HashSet<string> ready = new HashSet<string>();

        /// <summary>Test-only: makes one rewarded ad with this tag ready.</summary>
        public static void MakeReadyForTest(string tag)
        {
            ready.Add(tag);
        }

        public static bool IsAvailable(string tag)
        {
            return ready.Contains(tag);
        }

        public static void SetDisplayListener(AdDisplayListener displayListener)
        {
            listener = displayListener;
        }

        public static void Show(string tag)
        {
            if (ready.Remove(tag) && listener != null)
            {
                listener("completed", tag);
            }
        }
    }
}
