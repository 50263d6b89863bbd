// Stand-in for UnityEngine.Advertisements (Unity Ads SDK, a paid service, not rebuilt): outcome of showing an ad.
namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }
}
