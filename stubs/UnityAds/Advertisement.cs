// Stand-in for Unity Ads' Advertisement (Unity Ads SDK, not available here): every placement is
// ready; Show records the placement in Shown, prints a line and reports the video finished.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public static class Advertisement
    {
        public static readonly List<string> Shown = new List<string>();

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Shown.Add(placementId);
            Console.WriteLine("[ADS] show " + placementId);
            if (showOptions != null && showOptions.resultCallback != null)
            {
                showOptions.resultCallback(ShowResult.Finished);
            }
        }
    }
}
