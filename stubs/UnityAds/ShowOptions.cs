// Stand-in for Unity Ads' ShowOptions (Unity Ads SDK, not available here).
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}
