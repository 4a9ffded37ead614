/*
 * Runs a seven-day daily-bonus panel. Opening rebuilds every day tile from the day Platform
 * reports, or from the PlayerPrefs value when that is -1. It then animates the panel in and pushes
 * a stack state when in scene 2. The claimable tile's coin pulses through Update and CoinShake.
 * Clicking it marks the tile claimed, grants coins for days 1–6 or gems for day 7, stores the day
 * and calls Platform.SetBonusCount. Closing plays a two-step shrink; CloseBg then hides the panel
 * and may open the time shop.
 */
using UnityEngine;

public class DailyLandUIManage : MonoBehaviour
{
    const float scaleMul = 1.2f;
    const float bgDur = 0.01f;
    const float mainDur = 0.2f;
    const float secMainDur = 0.1f;
    const float delayTime = 0;

    [SerializeField]
    Transform mainUI;
    [SerializeField]
    TweenScale myTweenScale;
    [SerializeField]
    Transform bg;
    [SerializeField]
    Transform backBtn;
    public MainPageSceneManage uiManage;

    /// <summary>
    /// Pulse bounds; targetScale flips between them and currentSpeed is the SmoothDamp velocity.
    /// </summary>
    Vector3 scaleFloor = new Vector3(0.8f, 0.8f, 0.8f);
    Vector3 scaleTop = new Vector3(1.1f, 1.1f, 1.1f);
    Vector3 targetScale = new Vector3(1.1f, 1.1f, 1.1f);
    Vector3 currentSpeed = Vector3.zero;

    bool shakeCoin;

    Transform coin;

    enum LandState
    {
        not,
        got,
        get
    }

    /// <summary>
    /// One amount per day tile; the first six are granted as coins and the last as gems.
    /// </summary>
    int[] coinArr = new int[]{1500, 2500, 3000, 3500, 4000, 5000, 20};
    public AudioClip clip;
    public UILabel descLabel;

    string dailyLand = "dailyLand";
    /// <summary>
    /// -1 when Platform has no count or there is no network; it is written to PlayerPrefs on a
    /// claim.
    /// </summary>
    int day;

    /// <summary>
    /// Static flag set once a bonus has been claimed.
    /// </summary>
    public static bool getDailyBonus = false;
    void Update()
    {
        if (shakeCoin)
        {
            CoinShake(coin);
        }
    }
    #region 界面的显示和隐藏

    public void OpenDailyUIManage()
    {
        InitialUI();
        CancelInvoke();
        PlayMainTweenScale();
        // The level map (scene 2) keeps its screens on a stack; the main menu has a state field.
        if (Application.loadedLevel == 2)
        {
            UIManageSelectLevel.stateStack.Push(UIState.DailyBonus);
        }
    }

    public void CloseDailyUIManage()
    {
        CancelInvoke();

        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
        myTweenScale.PlayForward();
        Invoke("CloseTweenScale", myTweenScale.duration);

        if (Application.loadedLevel == 2)
        {
            // Scene 2 uses the shared stack; any other scene returns uiManage to the main page
            // state.
            UIManageSelectLevel.stateStack.Pop();
        }
        else
        {
            uiManage.currentState = UIState.MainPage;
        }
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
    }

    void FinishClose()
    {
        bg.gameObject.active = true;
        NGUITools.SetActive(backBtn.gameObject, true);
    }
    #endregion

    /// <summary>
    /// 初始化天数
    /// </summary>
    void InitialUI()
    {
        int dayToGet = -1;
        day = Platform.GetBonusCount();
        if (day == -1)
        {
            dayToGet = PlayerPrefs.GetInt(dailyLand, -1);
        }
        else
        {
            dayToGet = day;
        }

        // Despite its name, this flag is set when Platform reports no network; every tile then
        // shows as not claimable.
        bool IsNetworkAccess = false;
        if (!Platform.IsNetworkAccess())
        {
            IsNetworkAccess = true;
            day = -1;
            descLabel.text = "Network connection is needed for claiming reward";
        }
        else
        {
            descLabel.text = "Daily Bonus";
        }
        // For example, with day 2 reported, tiles 0 and 1 are claimed, tile 2 is claimable and
        // tiles 3–6 are locked. With day -1 and a stored 2, tiles 0–2 all show as claimed.
        for (int i = 0; i < 7; i++)
        {
            if (IsNetworkAccess)
            {
                SetItemState(i, LandState.not);
                continue;
            }
            if (i < dayToGet)
            {
                SetItemState(i, LandState.got);
            }
            else if (i == dayToGet)
            {
                if (day == -1)
                {
                    SetItemState(i, LandState.got);
                }
                else
                {
                    SetItemState(i, LandState.get);
                }
            }
            else
            {
                SetItemState(i, LandState.not);
            }
        }
    }

    /// <summary>
    /// 设置buttonstate
    /// </summary>
    /// <param name="index"></param>
    /// <param name="state"></param>
    void SetItemState(int index, LandState state)
    {
        Transform item = mainUI.GetChild(index);
        // The amount label is set before the name check, so children without "Day" in their name
        // still show their amount.
        item.FindChild("Bg/Label").GetComponent<UILabel>().text = coinArr[index].ToString();
        if (!item.name.Contains("Day"))
        {
            return;
        }

        if (state == LandState.get)
        {
            // Stored in the field so Update's CoinShake and GetCoinBtn act on this tile.
            coin = item.FindChild("Coin");      
            Transform childCircle = coin.GetChild(0);
            if (childCircle != null)
            {
                childCircle.gameObject.active = false;
            }
            shakeCoin = true;
        }
        else if (state == LandState.not)
        {
            // Locked tiles disable the button, hide the circle and grey the label.
            item.GetComponent<UIButton>().enabled = false;

            Transform childCircle = item.FindChild("Coin").GetChild(0);
            if (childCircle != null)
            {
                childCircle.gameObject.active = false;
            }
            Transform labelBg = item.FindChild("LabelBg").GetChild(0);
            labelBg.GetComponent<UILabel>().color = Color.grey;
        }
        else if (state == LandState.got)
        {
            // Claimed tiles darken the coin and background, show the circle and disable the
            // button; this local shadows the coin field.
            Transform coin = item.FindChild("Coin");
            UIWidget coinColor = coin.GetComponent<UIWidget>();
            coinColor.color = Color.black;
            coin.GetChild(0).gameObject.active = true;
            UIWidget labelBgColor = item.FindChild("Bg").GetComponent<UIWidget>();
            labelBgColor.color = Color.black;
            item.GetComponent<UIButton>().enabled = false;
        }
    }

    /// <summary>
    /// 图标抖动
    /// </summary>
    /// <param name="coin"></param>
    public void CoinShake(Transform coin)
    {
        // Each call moves the scale toward targetScale with a 0.2s smooth time. The flip
        // thresholds 0.81 and 1.09 sit inside the 0.8–1.1 targets, so the swap happens even though
        // SmoothDamp only approaches its target. Resetting the velocity at each flip restarts the
        // motion cleanly.
        if (coin.localScale.x <= 0.81f)
        {
            currentSpeed = Vector3.zero;
            targetScale = scaleTop;
        }
        else if (coin.localScale.x >= 1.09f)
        {
            currentSpeed = Vector3.zero;
            targetScale = scaleFloor;
        }
        coin.localScale = Vector3.SmoothDamp(coin.localScale, targetScale, ref currentSpeed, mainDur);
    }

    /// <summary>
    /// 领取奖励颇
    /// </summary>
    public void GetCoinBtn()
    {
        UIButton mybutton = UIButton.current;
        string name = mybutton.name;
        // A button named "Day3" becomes "3", which marks tile index 2 as claimed.
        name = name.Replace("Day", string.Empty);
        SetItemState(int.Parse(name) - 1, LandState.got);
        coin.localScale = Vector3.one;
        // Stops the pulse after the coin is reset to unit scale.
        shakeCoin = false;

        SoundManage.Instance.PlayOneShot(clip);
        GameVar.UpdateDailyLand(1);

        int temp = int.Parse(name);
        // For example, Day3 logs event 2401 + 3 = 2404.
        Platform.FlurryLogEvent(2401 + temp);
        // Day 7 pays coinArr[6], which is 20, as gems; days 1–6 pay coins.
        if (temp < 7)
        {
            GameVar.SetCoins(coinArr[temp - 1]);
        }
        else
        {
            GameVar.SetGems(coinArr[temp - 1]);
        }
        // Stored as the fallback day for the next open when Platform returns -1.
        PlayerPrefs.SetInt(dailyLand , day);

        

        Platform.SetBonusCount();

        getDailyBonus = true;
    }

    #region 缩放

    /// <summary>
    /// 设置主干动画
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="duration"></param>
    /// <param name="delay"></param>
    void SetMainTweenScale(Vector3 from, Vector3 to, float duration = 1, float delay = 0)
    {
        // Only configures the tween; the callers play it and schedule the next step from the new
        // duration.
        myTweenScale.from = from;
        myTweenScale.to = to;
        myTweenScale.duration = duration;
        myTweenScale.delay = delay;

    }

    /// <summary>
    /// 播放正向大小变化的动画
    /// </summary>
    void PlayMainTweenScale()
    {
        NGUITools.SetActive(bg.gameObject, true);
        // Opens by scaling 0 to 1.2 over 0.2s; RevMainTweenScale then settles it to 1 over 0.1s.
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur, delayTime);
        myTweenScale.PlayForward();

        Invoke("RevMainTweenScale", myTweenScale.duration);
    }

    /// <summary>
    /// 播放反向大小变化的动画
    /// </summary>
    void RevMainTweenScale()
    {
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur, delayTime);
        myTweenScale.PlayReverse();
    }

    /// <summary>
    /// 设置反向大小变化的动画
    /// </summary>
    void CloseTweenScale()
    {
        // Runs after the 0.1s bump from CloseDailyUIManage and reverses 1.2 down to 0.5 over 0.3s
        // before CloseBg.
        SetMainTweenScale(Vector3.one * 0.5f, Vector3.one * scaleMul, 0.3f, delayTime);
        myTweenScale.PlayReverse();
        Invoke("CloseBg", myTweenScale.duration);
    }

    /// <summary>
    /// 关闭背景
    /// </summary>
    void CloseBg()
    {
        NGUITools.SetActive(bg.gameObject, false);
        NGUITools.SetActive(transform.gameObject, false);
        // Opens the time shop only when GetTimeShopping is false, openDialy is set and overTime is
        // not.
        if (!GameVar.GetTimeShopping() && MainPageSceneManage.openDialy && !MainPageSceneManage.overTime)
        {
            uiManage.OpenTimeShopping();
        }
    }

    #endregion
}
