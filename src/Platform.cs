/*
 * Keeps a single persistent bridge to the Android activity and wraps calls to it for billing,
 * Flurry events, ads, notifications and device queries. Awake keeps the first instance across
 * scene loads and destroys duplicates before they initialise. The first instance then fetches
 * UnityPlayer.currentActivity, creates billing and cancels earlier notifications. Each static
 * wrapper calls a named Java method on currentActivity and returns a fixed default when it is
 * null, as on other platforms. The purchase callback maps a SKU's position to a coin or gem
 * reward, and focus changes reschedule the local notifications.
 */
using UnityEngine;

public class Platform : MonoBehaviour {
    private static Platform _instance;

    public static AndroidJavaClass jc;
    public static AndroidJavaObject currentActivity;

    #region Notification
    /// <summary>
    /// Entry 0 is the daily-bonus message, 1 the login message and 2 the energy message;
    /// cancleAllNotification cancels ids 0 through Length - 1.
    /// </summary>
    public static string[] notification = new string[] { "Daily reward is here!", "Do you want to whack your boss?", "Your energy is full,don't waste it!" };

    private long last_check_time = -1;
    #endregion

    public static int event_id = -1;
    public static int toast_id = -1;

    public static bool checkNetwork = false;
    private static bool first = true;

    /// <summary>
    /// A SKU's position i gives Flurry event 1401 + i and the reward amount GameVar.coin_gem[i];
    /// the first six grant coins and the rest grant gems.
    /// </summary>
    private static string[] coinargs = new string[] { "product_01", "product_02", "product_03", "product_04", "product_05", "product_06", "product_07", "product_08", "product_09", "product_10", "product_11", "product_12", };

    public static Platform Instance() {
       // Returns null before the first Awake and after OnApplicationQuit.
       return _instance;
    }

    void Awake() {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A duplicate returns right after being destroyed, so init, billing creation and
            // notification cancelling run only for the kept instance.
            Destroy(this.gameObject);
            return;
        }

        init();
        CreateBilling();
        cancleAllNotification();
    }
    
    public void OnApplicationQuit()
    {
        // Logs a session-length bucket: under 60 s gives 201, under 120 s gives 202, under 180 s
        // gives 203 and under 240 s gives 204. A 150 s session logs 203, and 240 s or more logs
        // nothing.
        if (Time.realtimeSinceStartup < 60)
        {
            FlurryLogEvent(201);
        }
        else if (Time.realtimeSinceStartup < 120)
        {
            FlurryLogEvent(202);
        }
        else if (Time.realtimeSinceStartup < 180)
        {
            FlurryLogEvent(203);
        }
        else if (Time.realtimeSinceStartup < 240)
        {
            FlurryLogEvent(204);
        }
        Destroy(this.gameObject);
        _instance = null;
    }

    private void OnApplicationFocus(bool focus)
    {
        // The same daily-bonus flag is passed as hasGetReward to all three notifications.
        bool dailyBonus = DailyLandUIManage.getDailyBonus;

        setNotification(Notification.DailyBonus, dailyBonus, 0, string.Empty, notification[0]);
        setNotification(Notification.HitLogin, dailyBonus, 0, string.Empty, notification[1]);

        long timespan = GameVar.EnergyTimeSpan() / 10000000;
        // Each missing energy point up to 20 is worth 1200 (20 × 60), less the elapsed span. With
        // energy 17 and a span of 500, time is 3 × 1200 − 500 = 3100, which becomes the delay.
        // With full energy, or once the span covers the gap, time is zero or less and no energy
        // notification is set.
        long time = (20 - (int)GameVar.GetEnergy()) * 20 * 60 - timespan;
        if (time > 0)
        {
            setNotification(Notification.Energy, dailyBonus, time, string.Empty, notification[2]);
        }

    }

    public static void init()
    {
        // The lookup runs only once, and only on Android; elsewhere currentActivity stays null and
        // every wrapper takes its default path.
        if (currentActivity == null && Application.platform == RuntimePlatform.Android)
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    public void OnPurchaseSuccess(string skuId)
    {

        // A null SKU is dropped; an unknown SKU matches no entry and grants nothing.
        if (skuId == null)
        {
            return;
        }
        for (int i = 0; i < coinargs.Length; i++)
        {

            if (skuId.Equals(coinargs[i]))
            {
                FlurryLogEvent(1401 + i);
                // The inner i >= 6 test is always true at this point, so every SKU from the
                // seventh onward grants gems.
                if (i < 6)
                {
                    GameVar.SetCoins(GameVar.coin_gem[i]);
                }
                else if (i >= 6)
                {
                    GameVar.SetGems(GameVar.coin_gem[i]);
                }

                // Ads are removed for every pack except positions 0 and 6: product_01 and
                // product_07 leave ads on, while product_02 turns them off.
                if ((i > 0 && i < 6) || i > 6)
                {
                    //如果购买了coin或Gem包则去除广告
                    HideFeatureView();
                    GameVar.SetADFree(1);
                }
            }
        }
    }

    //初始化订购时的一些构造内容
    public void CreateBilling()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalCreateBilling");
        }
    }
    #region 订单
    public static void Billing(int id)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalBilling", id);
        }
    }
    #endregion
    //flurry 打点统计
    public static void FlurryLogEvent(int type)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("flurryLogEvent", type);
        }
    }

    #region 插屏广告
    public static void ShowFeatureView()
    {
        // When ad-free, nothing is logged and no ad request is made.
        if (GameVar.ADFree == 1)
        {
            return;
        }
        FlurryLogEvent(2409);
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFeatureView");
        }
    }
    public static void HideFeatureView()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFeatureView");
        }
    }
    #endregion
    #region 推荐
    public static void ShowMoreGames()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalMoreGames");
        }
    }
    public static void Rating()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalRating");
        }
    }
    #endregion

    public static bool IsFullScreenSmallReady()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsFulScreenSmallReady");
        }
        return false;
    }

    public static string GetPhoneModel()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<string>("getModel");
        }
        return string.Empty;
    }

    public static int GetSDKLevel()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<int>("GetSDKLevel");
        }
        // With no activity it reports 11.
        return 11;
    }

    public static bool IsNetworkAccess()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("isNetworkAccess");
        }
        return true;
    }

    private static long memory_get = -1;
    public static long GetMemoryInfo()
    {
        // -1 marks "not fetched", so the Java call runs at most once unless it returns -1 itself;
        // without an activity the cached value is 400.
        if (memory_get == -1)
        {
            if (currentActivity != null)
            {
                memory_get = currentActivity.Call<long>("GetMemoryInfo");
            }
            else
            {
                memory_get = 400;
            }
        }
        return memory_get;
    }

    public static bool IsAdsFree()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("internalIsAdsFree");
        }
        return false;
    }

    public static long GetTimeLeft()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("internalGetTimeLeft");
        }
        return -1;
    }

    public static long GetServerTime()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<long>("internalGetServerTime");
        }
        return 0;
    }

    #region 退出提示框
    public static int GetBonusCount()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<int>("internalGetBonusCount");
        }
        return -1;
    }
    public static void SetBonusCount()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalSetBonusCount");
        }
    }
    public static void HideFakeLoading()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFakeLoading");
        }
    }
    #endregion

    public static bool IsFullScreenSmallShowing()
    {
        if (currentActivity != null)
        {
            return currentActivity.Call<bool>("isFullScreenSmallShowing");
        }
        return false;
    }
    //退出游戏时显示全屏广告
    public static void ShowFullScreenExitSmall()
    {
        FlurryLogEvent(2409);
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFullScreenExitSmall");
        }
    }
    //游戏内调用广告
    public static void ShowFullScreenSmall()
    {
        FlurryLogEvent(2409);
        if (currentActivity != null)
        {
            currentActivity.Call("internalShowFullScreenSmall");
        }
    }
    //隐藏全屏广告
    public static void HideFullScreenSmall()
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalHideFullScreenSmall");
        }
    }

    public static void ShowToast(int toastId)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("ShowToast", toastId);
        }
    }

    public static void ShowOriginalDialog(int dialogId)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("ShowOriginalDialog", dialogId);
        }
    }

    public static void AndroidLog(string str)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalDebugLog", str);
        }
    }

    #region 本地推送

    public static void setNotification(Notification nt, bool hasGetReward, long delay, string title, string message)
    {
        if (currentActivity != null)
        {
            // The enum and the bool are sent as ints (1 or 0). The title parameter is not sent; a
            // fixed title string goes in its place.
            currentActivity.Call("internalSetNotification", (int)nt, hasGetReward ? 1 : 0, delay, "Whack The Boss", message);
        }
    }

    public static void cancleNotification(int id)
    {
        if (currentActivity != null)
        {
            currentActivity.Call("internalCancelNotification", id);
        }
    }

    public static void cancleAllNotification()
    {
        if (currentActivity != null)
        {
            // Cancels ids 0, 1 and 2, one for each notification message.
            for (int i = 0, count = Platform.notification.Length; i < count; ++i)
            {
                Platform.cancleNotification(i);
            }
        }
    }
    #endregion
}
