// Stand-in for UnityEngine.Advertisements (Unity Ads SDK, a paid service, not rebuilt): options for Show.
using System;

namespace UnityEngine.Advertisements
{
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }
}
