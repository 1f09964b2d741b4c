// Stand-in for the Heyzap ad mediation SDK (Heyzap; the ad service isn't available here): it
// shows nothing and records what it is asked in HeyzapAds.calls.
using System.Collections.Generic;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        /// <summary>Every call made to the service, oldest first, e.g. "Start:id:0".</summary>
        public static readonly List<string> calls = new List<string>();

        public static void Start(string publisherId, int options)
        {
            calls.Add("Start:" + publisherId + ":" + options);
        }

        public static void SetGdprConsent(bool consent)
        {
            calls.Add("SetGdprConsent:" + consent);
        }

        public static void ShowMediationTestSuite()
        {
            calls.Add("ShowMediationTestSuite");
        }
    }
}
