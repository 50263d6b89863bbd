// Stand-in for Toast Analytics (NHN analytics SDK, plain stand-in): every call is taken and printed on one line.
using System;

namespace Toast.Analytics
{
    public static class GameAnalytics
    {
        /// <summary>
        /// Calls only print their name and arguments here; the SDK itself reports them to its
        /// analytics service.
        /// </summary>
        private static void Trace(string call) { Console.WriteLine("GameAnalytics." + call); }

        public static void initializeSdk(string appKey, string companyId, string appVersion, bool useLoggingUserId)
        { Trace("initializeSdk(" + appKey + ", " + companyId + ", " + appVersion + ", " + useLoggingUserId + ")"); }

        public static void traceActivation() { Trace("traceActivation()"); }
        public static void traceDeactivation() { Trace("traceDeactivation()"); }
        public static void traceLevelUp(int level) { Trace("traceLevelUp(" + level + ")"); }

        public static void traceMoneyAcquisition(string usageCode, string type, double amount, int level)
        { Trace("traceMoneyAcquisition(" + usageCode + ", " + type + ", " + amount + ", " + level + ")"); }

        public static void traceMoneyConsumption(string usageCode, string type, double amount, int level)
        { Trace("traceMoneyConsumption(" + usageCode + ", " + type + ", " + amount + ", " + level + ")"); }

        public static void tracePurchase(string itemCode, float payment, float unitCost, string currency, int level)
        { Trace("tracePurchase(" + itemCode + ", " + payment + ", " + unitCost + ", " + currency + ", " + level + ")"); }
    }
}
