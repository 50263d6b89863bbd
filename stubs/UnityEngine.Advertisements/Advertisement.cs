// Stand-in for UnityEngine.Advertisements (Unity Ads SDK, a paid service, not rebuilt): no ads are ever served.
// An ad is ready only after a test's own call TestSetReady(true); Show then answers with TestSetResult's result.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        static bool ready;
        static ShowResult result = ShowResult.Finished;

        // No SDK is contacted.
        public static void Initialize(string appId, bool testMode) { }

        public static bool IsReady() { return ready; }
        public static bool IsReady(string zoneId) { return ready; }

        // Answers at once: the result a test set when an ad is ready, Failed when none is.
        public static void Show(string zoneId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null)
                options.resultCallback(ready ? result : ShowResult.Failed);
        }

        // Test hooks.
        public static void TestSetReady(bool isReady) { ready = isReady; }
        public static void TestSetResult(ShowResult showResult) { result = showResult; }
    }
}
