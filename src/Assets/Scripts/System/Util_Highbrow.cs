/*
 * Forwards session, sign-in, notice, promotion, review and exit requests to native code.
 * AN_Highbrow turns each call into a static call on a Java class, passed by name through
 * AN_ProxyPool.CallStatic. Highbrow is a persistent singleton that picks the bridge by
 * Application.platform: Android gets most features, iPhone only session start and promo calls, and
 * other platforms nothing. Results come back through public methods taking one string, each of
 * which runs the callback stored by the matching request and clears it.
 */
using System;
using System.Text;
using UnityEngine;

public class AN_Highbrow
{
    /// <summary>
    /// Java class named to AN_ProxyPool for every call below, together with the method name string.
    /// </summary>
    const string CLASS_NAME = "com.highbrowbridge.ActHighbrow";
    public static void SetAppLang(int locale)
    {
        CallAndroidNativeBridge("SetAppLang", locale);
    }
    public static void InitializeSession(string appName, int locale)
    {
        CallAndroidNativeBridge("initializeSession", appName, locale);
    }

    public static void InitAppPang()
    {
        CallAndroidNativeBridge("InitAppPang");
    }

    public static void OpenAppPang(string userId)
    {
        CallAndroidNativeBridge("OpenAppPang", userId);
    }

    public static void OpenPromoFree(string userId)
    {
        CallAndroidNativeBridge("OpenPromoFree", userId);
    }

    public static void OpenSignin()
    {
        CallAndroidNativeBridge("OpenSignin");
    }

    public static void OpenSignup()
    {
        CallAndroidNativeBridge("OpenSignup");
    }

    public static void OpenResume()
    {
        CallAndroidNativeBridge("Resume");
    }

    public static void OpenPause()
    {
        CallAndroidNativeBridge("Pause");
    }

    public static void OpenNotice(string userId, bool ignore)
    {
        // The bool is sent as 1 or 0.
        CallAndroidNativeBridge("OpenNotice", userId, (ignore) ? 1 : 0);
    }

    public static void OpenPromoSmall()
    {
        CallAndroidNativeBridge("OpenPromo");
    }

    public static void ClosePromoSmall()
    {
        CallAndroidNativeBridge("ClosePromoSmall");
    }

    public static void OpenExit()
    {
        CallAndroidNativeBridge("OpenExit");
    }

    public static void OpenReview(string url)
    {
        CallAndroidNativeBridge("OpenReview", url);
    }

    static void CallAndroidNativeBridge(string methodName, params object[] args)
    {
        AN_ProxyPool.CallStatic(CLASS_NAME, methodName, args);
    }
}

public class Highbrow : SA_Singleton<Highbrow>
{
    public const string APP_NAME = "HA";
    public const string VALIDKEY = "HA";

    /// <summary>
    /// OnLogin holds one pending sign-in callback. A new OpenSignin or OpenSignup replaces it, and
    /// the result methods call it at most once and clear it.
    /// </summary>
    public System.Action<bool, string> OnLogin;
    public System.Action OnExitApp;

    /// <summary>
    /// _initializing is set by the first Init on any platform, and _inited only by onInitSuccess.
    /// Together they decide whether Init starts a session, chains a callback or runs it at once.
    /// </summary>
    private bool _inited;
    private bool _initializing;
    private System.Action _initCallback;
    private System.Action _closeNoticeCallBack;
    private System.Action _closePromoFreeCallBack;

    public string id { get; private set; }
    public string accessToken { get; private set; }
    public bool isLogin { get; private set; }
    public bool isShowFreeShop { get; set; }
    public bool isOpenAppPang = false;

    /// <summary>
    /// Survives scene loads so pending callbacks and login state are kept.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        isLogin = false;
    }

    /// <summary>
    /// The first call stores callBack and starts the session; on Android callBack waits for
    /// onInitSuccess, and on iPhone it runs immediately. In later calls, while still initialising
    /// on Android, callbacks are chained onto the pending one; otherwise they run at once, as for a
    /// second call on iPhone.
    /// </summary>
    public void Init(System.Action callBack = null)
    {
        if (!_inited && !_initializing)
        {
            _initCallback = callBack;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    AN_Highbrow.InitializeSession(APP_NAME, (int)LangPack.langType);
                    break;

                case RuntimePlatform.IPhonePlayer:
                    IOS_Highbrow.InitializeSession(APP_NAME, (int)LangPack.langType);
                    if (_initCallback != null)
                    {
                        _initCallback();
                        _initCallback = null;
                    }
                    break;
            }
            _initializing = true;
        }
        else if (callBack != null)
        {
            if (_initializing && Application.platform == RuntimePlatform.Android)
                _initCallback += callBack;
            else
                callBack();
        }
    }

    public void SetAppLang()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_Highbrow.SetAppLang((int)LangPack.langType);
                break;
        }
    }

    public void InitApppang()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_Highbrow.InitAppPang();
                break;
        }
    }

	public void OpenAppPang(string userId)
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_Highbrow.OpenAppPang(userId);
                break;
        }
        // Set on every platform, even where nothing is opened.
        isShowFreeShop = true;
    }

    /// <summary>
    /// Init is called without a callback, so sign-in is requested without waiting for the session
    /// to be ready; login state is cleared before any result arrives.
    /// </summary>
    public void OpenSignin(System.Action<bool, string> callBack)
    {
        Init();
        isLogin = false;

        OnLogin = callBack;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_Highbrow.OpenSignin();
                break;
        }
    }

    public void OpenSignup(System.Action<bool, string> callBack)
    {
        Init();
        isLogin = false;

        OnLogin = callBack;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_Highbrow.OpenSignup();
                break;
        }
    }

    public void OpenNotice(string userId, bool ignore, System.Action callBack)
    {
        Init();

        _closeNoticeCallBack = callBack;

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_Highbrow.OpenNotice(userId, ignore);
                break;
        }
    }

    public void OpenPromoSmall()
    {
        Init();

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_Highbrow.OpenPromoSmall();
                break;

            case RuntimePlatform.IPhonePlayer:
                IOS_Highbrow.OpenPromoSmall();
                break;
        }
    }

    public void ClosePromoSmall()
    {
        Init();

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_Highbrow.ClosePromoSmall();
                break;

            case RuntimePlatform.IPhonePlayer:
                IOS_Highbrow.ClosePromoSmall();
                break;
        }
    }

    public void OpenPromoFree(string userId, System.Action callBack)
    {
        Init();

        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_Highbrow.OpenPromoFree(userId);
                break;
        }
        isShowFreeShop = true;
        _closePromoFreeCallBack = callBack;
    }

    public void OpenReview(string url)
    {
        Init();
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AN_Highbrow.OpenReview(url);
                break;
        }
    }

    /// <summary>
    /// The callback is kept only on Android; elsewhere it is dropped and never called.
    /// </summary>
    public void OpenExit(Action callBack)
    {
        Init();
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                {
                    OnExitApp = callBack;
                    AN_Highbrow.OpenExit();
                }
                break;
        }
    }

    /// <summary>
    /// On Android, pausing and resuming the app are forwarded as Pause and Resume.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {        
        if (pauseStatus)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    AN_Highbrow.OpenPause();
                    break;
            }
        }
        else
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    AN_Highbrow.OpenResume();
                    break;
            }
        }
    }

    /// <summary>
    /// With a pending callback, "GUEST" reports success with isLogin false and leaves id and
    /// accessToken unchanged. Otherwise the JSON's sig must equal the lowercased Util.MD5 of an, at
    /// and a fixed suffix joined by "+". On a match the id becomes "H" + an (an = 1234567 gives
    /// "H1234567"), at becomes the token, and the callback gets the raw JSON. A mismatch passes the
    /// localized InvalidLogin text and leaves login state as it was.
    /// </summary>
    public void onLoginSuccess(string jsonResult)
    {
        if (jsonResult != "GUEST")
        {
            JSONObject json = new JSONObject(jsonResult);
            int rs = json.GetInt("rs");
            int an = json.GetInt("an");
            string sig = json.GetString("sig");
            string at = json.GetString("at");
            if (sig == Util.MD5(an + "+" + at + "+" + "SIGNATURE_SALT_PLACEHOLDER").ToLower())
            {
                id = string.Format("H{0}", an);
                accessToken = at;
                isLogin = true;

                if (OnLogin != null)
                {
                    OnLogin(true, jsonResult);
                    OnLogin = null;
                }
            }
            else if (OnLogin != null)
            {
                OnLogin(false, LangPack.Get("InvalidLogin"));
                OnLogin = null;
            }
        }
        else if (OnLogin != null)
        {
            isLogin = false;
            OnLogin(true, jsonResult);
            OnLogin = null;
        }
    }

    /// <summary>
    /// Sets a fixed id and token without calling native code.
    /// </summary>
    public void DebugLogin()
    {
        id = "H1234567";
        accessToken = "debug";
        isLogin = true;
    }

    /// <summary>
    /// Only raises isLogin; id and accessToken keep whatever they held.
    /// </summary>
    public void LoadLoginInfo()
    {
        isLogin = true;
    }

    /// <summary>
    /// Marks the session ready and runs every callback Init chained while it was pending.
    /// </summary>
    public void onInitSuccess(string result)
    {
        _inited = true;
        _initializing = false;

        if (_initCallback != null)
        {
            _initCallback();
            _initCallback = null;
        }
    }

    public void onCloseNotice(string result)
    {
        if (_closeNoticeCallBack != null)
        {
            _closeNoticeCallBack();
            _closeNoticeCallBack = null;
        }
    }

    public void onClosePromoFree(string result)
    {
        if (_closePromoFreeCallBack != null)
        {
            _closePromoFreeCallBack();
            _closePromoFreeCallBack = null;
        }
    }

    /// <summary>
    /// isLogin is cleared only when a callback is pending.
    /// </summary>
    public void onLoginFail(string errorResult)
    {
        if (OnLogin != null)
        {
            isLogin = false;
            OnLogin(false, errorResult);
            OnLogin = null;
        }
    }

    public void ExitApp(string result)
    {
        if (OnExitApp != null)
        {
            OnExitApp();
            OnExitApp = null;
        }
    }

    /// <summary>
    /// Clears isLogin only; id and accessToken keep their last values.
    /// </summary>
    public void Logout()
    {
        isLogin = false;
    }
}

#region IOS
public class IOS_Highbrow
{
    public static void InitializeSession(string appName, int locale)
    {
        string langCode = ((locale == 0) ? "ko" : "en");
    }

    public static void OpenPromoSmall()
    {
    }

    public static void ClosePromoSmall()
    {
    }
}
#endregion
