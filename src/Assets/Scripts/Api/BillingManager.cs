/*
 * Wraps UM_InAppPurchaseManager. init registers the ProductTable products with IDs 11 to 15 as
 * in-app products, once per run. LoadStore starts the store connection and reports through one
 * stored callback. BuyItem allows one purchase at a time, sending a random payload that
 * OnPurchaseFlowFinishedAction checks against Google results. Each result handler unsubscribes
 * itself when it fires, so it runs once per request.
 */
using UnityEngine;

public class BillingManager : SA_Singleton<BillingManager>
{
    /// <summary>
    /// Holds the LoadStore caller's callback until the connection finishes; it is cleared after
    /// use, and a second LoadStore before then replaces it.
    /// </summary>
    private static System.Action<bool> CallBack;
    
    public struct ProductDetailInfo
    {
        public string SKU;
        public string price;
        public string title;
        public string description;
        public string priceAmountMicros;
        public string priceCurrencyCode;
        public string id;
        public string localizedPrice;
        public string currencySymbol;
    };

    static bool IsInited = false;

    public static void init()
    {
        if (IsInited) return;

        // The settings list is cleared first, so it ends up holding only the products added below.
        UltimateMobileSettings.Instance.InAppProducts.Clear();

        foreach (ProductData product in ProductTable.productList.Values)
        {

            // ID만 참고 한다. 1~10 포인트. 11~15 현금
            if ((int)product.productID >= 11 &&
                (int)product.productID <= 15)
            {
                UM_InAppProduct purchaseItem = new UM_InAppProduct();
                purchaseItem.id = product.productID.ToString();
                purchaseItem.AndroidId = string.Format("com.example.games.hunterage.{0}", product.productID.ToString());
                // iOS and WP8 reuse the Android ID, except that inapp_buster gets its own iOS ID
                // below.
                purchaseItem.IOSId = purchaseItem.AndroidId;
                purchaseItem.WP8Id = purchaseItem.AndroidId;


                if (product.productID == ProductData.ProductID.inapp_buster)
                {
                    purchaseItem.IOSId = "com.example.games.hunterage.buster";
                }

                // inapp_buster is registered as non-consumable and every other product as
                // consumable.
                purchaseItem.IsConsumable = (product.productID == ProductData.ProductID.inapp_buster) ? false : true;

                UltimateMobileSettings.Instance.InAppProducts.Add(purchaseItem);
            }
        }

        IsInited = true;
    }

    public static void LoadStore(System.Action<bool> callBack)
    {
        if (!IsInited)
        {
            init();
        }

        // If the manager is already initialized, the callback gets true immediately without
        // subscribing.
        if (UM_InAppPurchaseManager.instance.IsInited)
        {
            if (callBack != null)
            {
                callBack(true);
            }
        }
        else
        {
            Debug.Log("LoadStore");

            CallBack = callBack; 
            UM_InAppPurchaseManager.OnBillingConnectFinishedAction += OnBillingConnectFinishedAction;

            UM_InAppPurchaseManager.instance.Init();
        }
    }

    void timeOut()
    {
        Debug.Log("LoadStore timeOut");

        if (CallBack != null)
        {
            // The callback is taken out before it is invoked so it cannot fire twice.
            System.Action<bool> call = CallBack;
            CallBack = null;
            call(false);
        }
    }

    static void OnBillingConnectFinishedAction(UM_BillingConnectionResult result)
    {
        // Unsubscribing first ties the handler to a single connection attempt.
        UM_InAppPurchaseManager.OnBillingConnectFinishedAction -= OnBillingConnectFinishedAction;
        Debug.Log("OnBillingConnectFinishedAction : " + result.message);

        if (CallBack != null)
        {
            CallBack(result.isSuccess);
            CallBack = null;
        }
    }
    
    static bool isStoreInited = false;

    /// <summary>
    /// Payload for the purchase in progress, compared with the developer payload returned by
    /// Google.
    /// </summary>
    static CytaVan.CSecureVar<int> se_payload = new CytaVan.CSecureVar<int>();

    static System.Action<bool, string> buyComplete = null;
    
    public static void BuyItem(string productId, System.Action<bool, string> callBack)
    {
        // A non-null buyComplete means a purchase is in progress; a second BuyItem returns without
        // ever calling its callback.
        if (buyComplete != null)
        {
            return;
        }

        Debug.LogWarning("productId : " + productId);
        Loading.Enable("BuyItem");

        buyComplete = callBack;
        byte[] payloadBytes = new byte[4];
        new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(payloadBytes);
        // Masking with int.MaxValue clears the sign bit so the payload string is never negative,
        // e.g. -5 becomes 2147483643.
        se_payload.Set( System.BitConverter.ToInt32(payloadBytes, 0) & int.MaxValue );
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction += OnPurchaseFlowFinishedAction;
        UM_InAppPurchaseManager.instance.Purchase(productId, se_payload.Get().ToString());

    }

    static void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        UM_InAppPurchaseManager.OnPurchaseFlowFinishedAction -= OnPurchaseFlowFinishedAction;
        Debug.Log("OnPurchaseFlowFinishedAction");
        if (buyComplete != null)
        {
			if(result.Google_PurchaseInfo != null)
			{
				Debug.Log("result.Google_PurchaseInfo.orderId : " + result.Google_PurchaseInfo.orderId );
				
				// A failed Google result is passed through as is. A success passes only if the
				// returned payload matches the stored one and the order ID contains one of the two
				// markers; otherwise the caller gets false and "error".
				if(result.isSuccess == false || 
					(se_payload.Get().ToString() == result.Google_PurchaseInfo.developerPayload && 
					 (result.Google_PurchaseInfo.orderId.Contains("YOUR_MERCHANT_ID") || result.Google_PurchaseInfo.orderId.Contains("GPA"))))
					
				{
					buyComplete(result.isSuccess, result.Google_PurchaseInfo.orderId);
				}
				else
				{
					buyComplete(false, "error");
				}
			}
			else if(result.IOS_PurchaseInfo != null)
			{
				// iOS and WP8 results pass their receipt without a payload check.
				buyComplete(result.isSuccess, result.IOS_PurchaseInfo.Receipt);
			}
			else if(result.WP8_PurchaseInfo != null)
			{
				buyComplete(result.isSuccess, result.WP8_PurchaseInfo.receipt);
			}
			else
			{
				buyComplete(result.isSuccess, "None PurchaseInfo");
			}

            buyComplete = null;
        }
        // The loading indicator is turned off even when no purchase callback was waiting.
        Loading.Disable("BuyItem");
    }
    
    public static ProductDetailInfo GetProductDetailInfo(string SKU)
    {
        ProductDetailInfo info = new ProductDetailInfo();

        // Only priceCurrencyCode is filled; every other field of the returned struct stays null.
        GoogleProductTemplate gp_product = UM_InAppPurchaseManager.Instance.GetProductById(SKU).AndroidTemplate;
        if (gp_product != null)
        {
            info.priceCurrencyCode = gp_product.priceCurrencyCode;
        }
        else
        {
            Debug.LogWarning("SKU : " + SKU + " NULL");
        }

        return info;
    }

    public static string GetPriceText(int tier, bool isKor = false)
    {
        float price;
        
        // Outside Korea the price is tier - 1 + 0.99, e.g. tier 3 gives 2.99; the Korean price is
        // tier times 1100, e.g. tier 3 gives 3300.
        if (isKor == false)
        {
            price = (tier - 1) + 0.99f;
        }
        else
        {
            price = tier * 1100;
        }
        
        return price.ToString();
    }

}
