// Stand-in for UnityEngine.Social, Unity's achievements API (no game service here): it records
// each progress report in Social.reports and answers that it succeeded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Social
    {
        /// <summary>Every report, oldest first, as "achievementID:progress".</summary>
        public static readonly List<string> reports = new List<string>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reports.Add(achievementID + ":" + progress);
            callback?.Invoke(true);
        }
    }
}
