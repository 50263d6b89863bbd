// Stand-in for Stan's Assets Ultimate Mobile / Android Native / iOS Native (billing and game-services, plain stand-in):
// a purchase always answers unpaid and no product is owned, unless a test's own call (TestMarkPurchased,
// TestAnswerNextPurchasePaid) says otherwise; game services are never signed in and only print what they are asked.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UltimateMobileSettings
{
    private static UltimateMobileSettings _instance;
    public static UltimateMobileSettings Instance { get { return _instance ?? (_instance = new UltimateMobileSettings()); } }

    public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();
}

public class UM_InAppProduct
{
    public string id = string.Empty;
    public bool IsConsumable = false;
    public string AndroidId = string.Empty;
    public string IOSId = string.Empty;
    public string WP8Id = string.Empty;

    // Google's product details come from the Play store; there is no store here, so none are known.
    public GoogleProductTemplate AndroidTemplate { get { return null; } }
}

public class GoogleProductTemplate { public string priceCurrencyCode; }
public class GooglePurchaseTemplate { public string orderId; public string developerPayload; }
public class IOSStoreKitResult { public string Receipt { get; set; } }
public class WP8PurchseResponce { public string receipt { get; set; } }

public class UM_BaseResult { public bool isSuccess; }
public class UM_BillingConnectionResult : UM_BaseResult { public string message; }
public class UM_PurchaseResult : UM_BaseResult
{
    public GooglePurchaseTemplate Google_PurchaseInfo;
    public IOSStoreKitResult IOS_PurchaseInfo;
    public WP8PurchseResponce WP8_PurchaseInfo;
}

public class UM_InAppPurchaseManager : SA_Singleton<UM_InAppPurchaseManager>
{
    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction = delegate { };
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction = delegate { };
    public static event Action<UM_BaseResult> OnPurchasesRestoreFinishedAction = delegate { };

    private readonly HashSet<string> _owned = new HashSet<string>();
    private string _nextPaidOrderId; // set only by TestAnswerNextPurchasePaid

    public bool IsInited { get; private set; }

    public void Init()
    {
        IsInited = true;
        Console.WriteLine("UM_InAppPurchaseManager.Init: billing connected");
        OnBillingConnectFinishedAction(new UM_BillingConnectionResult { isSuccess = true, message = "connected" });
    }

    public UM_InAppProduct GetProductById(string id)
    {
        return UltimateMobileSettings.Instance.InAppProducts.Find(p => p.id == id);
    }

    public bool IsProductPurchased(string id) { return _owned.Contains(id); }

    public void Purchase(string productId, string developerPayload)
    {
        string orderId = _nextPaidOrderId;
        _nextPaidOrderId = null;
        bool paid = orderId != null;
        Console.WriteLine("UM_InAppPurchaseManager.Purchase(" + productId + "): " + (paid ? "paid (test)" : "unpaid"));

        var result = new UM_PurchaseResult { isSuccess = paid };
        if (paid)
        {
            // What the store hands back on this platform for a completed purchase (the payload is echoed, as Google does).
            if (Application.platform == RuntimePlatform.Android)
                result.Google_PurchaseInfo = new GooglePurchaseTemplate { orderId = orderId, developerPayload = developerPayload };
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
                result.IOS_PurchaseInfo = new IOSStoreKitResult { Receipt = orderId };

            UM_InAppProduct product = GetProductById(productId);
            if (product != null && !product.IsConsumable) _owned.Add(productId);
        }
        OnPurchaseFlowFinishedAction(result);
    }

    public void RestorePurchases()
    {
        Console.WriteLine("UM_InAppPurchaseManager.RestorePurchases: " + _owned.Count + " owned");
        OnPurchasesRestoreFinishedAction(new UM_BaseResult { isSuccess = true });
    }

    // Test hooks: only a test's own call may own a product or make the next purchase answer paid.
    public static void TestMarkPurchased(string productId) { Instance._owned.Add(productId); }

    public static void TestAnswerNextPurchasePaid(string orderIdOrReceipt = "GPA.0000-0000-0000-00000")
    {
        Instance._nextPaidOrderId = orderIdOrReceipt ?? string.Empty;
    }
}

public enum UM_ConnectionState { CONNECTED, DISCONNECTED }

public class UM_GameServiceManager : SA_Singleton<UM_GameServiceManager>
{
    // No sign-in service here: the player is never connected.
    public UM_ConnectionState ConnectionSate { get { return UM_ConnectionState.DISCONNECTED; } }

    public long GetCurrentPlayerScore(string leaderboardId)
    {
        Console.WriteLine("UM_GameServiceManager.GetCurrentPlayerScore(" + leaderboardId + "): 0 (not connected)");
        return 0;
    }

    public void SubmitScore(string leaderboardId, long score)
    {
        Console.WriteLine("UM_GameServiceManager.SubmitScore(" + leaderboardId + ", " + score + ")");
    }

    public void IncrementAchievement(string achievementId, float percentages)
    {
        Console.WriteLine("UM_GameServiceManager.IncrementAchievement(" + achievementId + ", " + percentages + ")");
    }

    public void ShowLeaderBoardUI(string leaderboardId) { Console.WriteLine("UM_GameServiceManager.ShowLeaderBoardUI(" + leaderboardId + ")"); }

    public void ShowAchievementsUI() { Console.WriteLine("UM_GameServiceManager.ShowAchievementsUI()"); }
}

public static class AN_ProxyPool
{
    public static void CallStatic(string className, string methodName, params object[] args)
    {
        Console.WriteLine("AN_ProxyPool.CallStatic: " + className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
    }
}
