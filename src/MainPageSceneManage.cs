/*
 * Runs the main menu scene: it loads config tables, sets up the daily-login panel, the 48-hour
 * limited-time shop countdown, the boss button lock and menu music, then routes the Escape key
 * through a small state machine held in currentState. Each Open/Close method sets currentState
 * before it shows or hides its panel, so Escape closes whatever is on top. Static flags outlive
 * scene reloads, so some steps run only on the first main-page visit in a process. Every scene
 * change stores a target in PlayerPrefs and then loads the loading scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainPageSceneManage : MonoBehaviour
{
    /// <summary>
    /// Kept across scene loads: the first Init with network access and no ads-free status only
    /// clears this flag, and each later visit under those conditions shows the feature view.
    /// </summary>
    static public bool enterGame = true;
    static bool isFirst = true;

    public GameObject dailyLandObj;
    public GameObject timeShoppingObj;

    public GameObject quitGameUI;
    public UIState currentState;
    public UIState previousState;
    public GameObject mainPage;

    //the instantiate setting object and its reference
    public GameObject settingObj;

    public AudioClip clip;

    //Anchor define
    Vector4 anchorPos = new Vector4(0, 0, 0, 0);

    /// <summary>
    /// Starts true once per process and is cleared after the first daily-login check in Start, so
    /// coming back to the main page does not reopen the daily panel.
    /// </summary>
    public static bool land = true;
    public UISprite smallRed;

    public GameObject timeShopping;
    public UILabel label;
    public static bool openDialy;
    public static bool overTime = false;
    /// <summary>
    /// Update checks this flag every frame until Platform.GetTimeLeft() reaches zero or below, then
    /// shows the ads once and clears it.
    /// </summary>
    public static bool firstEnterGame = true;

    public UIButton bossBtn;

    public UISprite[] sprites;

    /// <summary>
    /// Entry i is applied to sprites[i] as the left, right, bottom and top absolute anchor offsets,
    /// in that order.
    /// </summary>
    Vector4[] anchors = new Vector4[] { new Vector4(121,-121,246,328), new Vector4(121, -121, 88 + 78, 248), new Vector4(121, -121, 86, 168) };//切换界面

    /// <summary>
    /// PlayerPrefs keys: firstLogin holds 0, 1 or 2 for the red-dot state, firstTime holds the shop
    /// start time in ticks, and firstLand marks that the daily-login check has run once.
    /// </summary>
    string firstLogin = "firstLogin";
    string firstTime = "firstTimeShopping";
    string firstLand = "firstDailyLand";

    public Tips tips;

    void Awake()
    {
        ReadConfigTable.ReadDataTable();
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        openDialy = false;                   

        // Only below quality 200 are the sprites re-anchored, and sprites must have no more than
        // three entries or anchors[i] goes out of range.
        if((int)GlobalInf.CurrentQuality < 200)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].leftAnchor.absolute = (int)anchors[i].x;
                sprites[i].rightAnchor.absolute = (int)anchors[i].y;
                sprites[i].bottomAnchor.absolute = (int)anchors[i].z;
                sprites[i].topAnchor.absolute = (int)anchors[i].w;
            }
        }
    }

    void Start()
    {
        // 0 means first launch, which hides the dot and moves to 1. 1 shows the dot only while
        // there is network access. 2 is written by MoreGame and keeps the dot hidden for good.
        int fisrLogin = PlayerPrefs.GetInt(firstLogin, 0);
        if(fisrLogin != 2)
        {
            if(fisrLogin == 0)
            {
                smallRed.gameObject.active = false;
                PlayerPrefs.SetInt(firstLogin, 1);
            }else if(fisrLogin == 1 && Platform.IsNetworkAccess())
            {
                smallRed.gameObject.active = true;
            }            
        }else
        {
            smallRed.gameObject.active = false;
        }

        Init();

        SoundManage.Instance.bgAudio.loop = true;
        SoundManage.Instance.PlayBgClip(clip);

        // This local hides the static field of the same name; the static one is set only in the
        // elapsed branch below.
        bool overTime = GameVar.GetTimeShopping();

        if (overTime)
        {
            timeShopping.SetActiveRecursively(false);          
        }
        else
        {
            // "-1" marks a shop that has never been opened: the first visit stores the current
            // ticks and starts the full countdown from zero elapsed.
            string before = PlayerPrefs.GetString(firstTime, "-1");
            long now = System.DateTime.Now.Ticks;
            if (before == "-1")
            {                
                PlayerPrefs.SetString(firstTime, now.ToString());    
                StartCoroutine(TimeShopping(0));
            }
            else
            {
                long beforeTime = long.Parse(before);

                long timeSpan = now - beforeTime;

                // Ticks are 100-nanosecond units, so dividing by 10000000 gives whole seconds, and
                // 172800 seconds is 48 hours. Example: a visit 50 hours later gives 180000, which
                // is at least 172800, so the shop is hidden; at 10 hours, 36000 seconds pass on
                // and 136800 remain.
                if (timeSpan / 10000000 >= 172800)
                {                
                    timeShopping.SetActiveRecursively(false);
                    MainPageSceneManage.overTime = true;
                }
                else
                {                    
                    StartCoroutine(TimeShopping(timeSpan / 10000000));
                }
            }
        }

        if(land)
        {
            // A result of -1 skips the daily panel. On the very first check ever, any other result
            // only sets the firstLand flag, and the panel opens from the next launch onward.
            int last = Platform.GetBonusCount();       
            if (last != -1)               
            {
                if (PlayerPrefs.GetInt(firstLand, 0) == 0)
                {
                    PlayerPrefs.SetInt(firstLand, 1);
                }
                else 
                {
                    openDialy = true;
                    OpenDailyLand();
                }
            }
            land = false;
        }

        int unLocked = GameVar.GetUnlockedLevelNum();
        // With fewer than three unlocked levels, the boss button is painted black in every state
        // and its click is swapped to the unlock tip. Clearing onClick first stops handlers from
        // piling up.
        if(unLocked < 3)
        {
            bossBtn.defaultColor = Color.black;
            bossBtn.hover = Color.black;
            bossBtn.pressed = Color.black;
            bossBtn.disabledColor = Color.black;
            bossBtn.onClick.Clear();
            bossBtn.onClick.Add(new EventDelegate(ShowUnlock));
        }else
        {
            bossBtn.onClick.Clear();
            bossBtn.onClick.Add(new EventDelegate(BossBtn));
        }                     
    }

    void ShowUnlock()
    {
        tips.gameObject.SetActiveRecursively(true);
        tips.OpenTips(Vector3.zero);
        tips.SetTips("Unlock by completing 2 mission");
    }

    void Init()
    {         
        if (Platform.IsAdsFree())
        {
            GameVar.SetADFree(1);
        }else
        {
            GameVar.SetADFree(0);
        }           

        // An ads-free player or one without network access never reaches ShowFeatureView here;
        // otherwise the first Init in the process skips it and each later one shows it.
        if(Platform.IsNetworkAccess() && !Platform.IsAdsFree())
        {
            if(enterGame)
            {
                enterGame = false;                                
                currentState = UIState.MainPage;
            }else
            {
                currentState = UIState.MainPage;
                Platform.ShowFeatureView();
            }           
        }else
        {
            currentState = UIState.MainPage;
        }                            
    }

    void SetAdFree()
    {
        UIManageSelectLevel.SetAnchor(mainPage, transform, anchorPos); 
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Each case closes the top panel and returns to its parent state. The money shop goes
            // back to the time shop it was opened from, and Escape on the main page opens the quit
            // dialog instead of leaving. In the quit-dialog case this class does not change
            // currentState.
            switch (currentState)
            {
                case UIState.FullScreenAds:
                    currentState = UIState.MainPage;
                    Platform.HideFullScreenSmall();
                    break;
                case UIState.DailyBonus:
                    currentState = UIState.MainPage;
                    CloseDailyLand();
                    break;

                case UIState.TimeShopping:
                    currentState = UIState.MainPage;
                    CloseTimeShopping();
                    break;

                case UIState.MainPage:
                    quitGameUI.GetComponent<QuitGameUI>().OpenQuitGameUI();
                    currentState = UIState.GameQuitUI;
                    break;

                case UIState.GameQuitUI:
                    quitGameUI.GetComponent<QuitGameUI>().Back();
                    break;

                case UIState.SettingUI:
                    settingObj.GetComponent<SetttingUI>().CloseSettingUI();
                    currentState = UIState.MainPage;
                    break;

                case UIState.MoneyShopUI:
                    currentState = UIState.TimeShopping;
                    _moneyShopUI.GetComponent<MoneyShopUIManage>().CloseMoneyShopUI();
                    break;
            }       
        }


        // The inner firstEnterGame check repeats the outer one, so the fake loading screen is
        // hidden and the two ads are shown on one frame only.
        if(firstEnterGame && Platform.GetTimeLeft() <= 0)
        {
            Platform.HideFakeLoading();          
            if (firstEnterGame)
            {
                Platform.ShowFullScreenSmall();                          
                Platform.ShowFeatureView();
                firstEnterGame = false;        
            }                      
        }   
    }

    public void HideAds()
    {
        quitGameUI.GetComponent<QuitGameUI>().Back();
    }

    public void OpenDailyLand()
    {
        currentState = UIState.DailyBonus;

        NGUITools.SetActive(dailyLandObj, true);
        dailyLandObj.GetComponent<DailyLandUIManage>().OpenDailyUIManage();     
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn); 
    }

    public void CloseDailyLand()
    {      
        currentState = UIState.MainPage;        
        dailyLandObj.GetComponent<DailyLandUIManage>().CloseDailyUIManage();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn); 
    }

    public void OpenTimeShopping()
    {    
        currentState = UIState.TimeShopping;         
        NGUITools.SetActive(timeShoppingObj, true);
        timeShoppingObj.GetComponent<TimeShoppingManage>().OpenTimeShopping();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
    }

    public void CloseTimeShopping()
    {
        currentState = UIState.MainPage;
        timeShoppingObj.GetComponent<TimeShoppingManage>().CloseTimeShopping();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
    }

    public void PlayGame()
    {
        SoundManage.Instance.longAudio.loop = false;
        SoundManage.Instance.longAudio.Stop();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        LoadNextSence();
    }

    public void MoreGame()
    {
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn); 
        Platform.ShowMoreGames();
        PlayerPrefs.SetInt(firstLogin, 2);
        smallRed.gameObject.active = false;
        Platform.FlurryLogEvent(2401);
    }
    /// <summary>
    /// Loading and LoadNextSence do the same thing: they write the select-level scene index under
    /// loadLevelNum and then load the loading scene.
    /// </summary>
    public void Loading()
    {
        PlayerPrefs.SetInt("loadLevelNum", (int)SCENEID.SelectLevel);

        StartCoroutine(LoadNextScene());
    }

    public void LoadNextSence()
    {
        PlayerPrefs.SetInt("loadLevelNum", (int)SCENEID.SelectLevel);
      
        StartCoroutine(LoadNextScene());
    }

    /// <summary>
    /// Holds the pending async load started by LoadNextScene.
    /// </summary>
    AsyncOperation myOperation;

    /// <summary>
    /// Always loads the loading scene's index; the final destination is the loadLevelNum value
    /// written just before.
    /// </summary>
    IEnumerator LoadNextScene()
    {
        myOperation = Application.LoadLevelAsync((int)SCENEID.LoadingScene);
        yield return myOperation;
    }   

    //open setting UI
    public void OpenSettingUI()
    {
        settingObj.SetActiveRecursively(true);
        settingObj.GetComponent<SetttingUI>().OpenSettingUI();
        currentState = UIState.SettingUI;
    }


    public UILabel timeLabel;

    /// <summary>
    /// Counts down once per second from 172800 minus the elapsed seconds, then hides the shop
    /// entry. A timeSpan of 172800 or more skips the loop and hides it at once.
    /// </summary>
    IEnumerator TimeShopping(long timeSpan)
    {
        long timeRemain = (long)172800 - timeSpan;

        while (timeRemain > 0)
        {
            long hour = timeRemain /3600;
            long minute = timeRemain / 60 % 60;
            long second = timeRemain % 60 % 60;
           
            // The custom format "00:" pads to two digits and adds a literal colon. Example: 3725
            // seconds left gives hour 1, minute 62 % 60 = 2, second 5, shown as "01:02:05".
            timeLabel.text = string.Format("{0:00:}", hour) + string.Format("{0:00:}", minute) + string.Format("{0:00}", second);
            timeRemain--;

            yield return new WaitForSeconds(1);
        }
        timeShopping.SetActiveRecursively(false);
    }


    public GameObject moneyShopPre;
    GameObject _moneyShopUI;

    /// <summary>
    /// The shop UI is created from the prefab on the first open only, parented under this object
    /// with unit scale and zero local position, and reactivated on later opens. The Escape handler
    /// needs _moneyShopUI to exist before it can close it.
    /// </summary>
    public void OpenMoneyShopUI()
    {
        currentState = UIState.MoneyShopUI;

        if (_moneyShopUI == null)
        {
            _moneyShopUI = Instantiate(moneyShopPre) as GameObject;
           
            _moneyShopUI.transform.parent = transform;
            _moneyShopUI.transform.localScale = Vector3.one;
            _moneyShopUI.transform.localPosition = Vector3.zero;
        }
        else
        {
            _moneyShopUI.SetActiveRecursively(true);
        }
        _moneyShopUI.GetComponent<MoneyShopUIManage>().OpenMoneyShopUI();
    }


    public void BossBtn()
    { 
        Platform.FlurryLogEvent(GlobalVar.FLURRY_MAIN_PAGE + 10);
        LoadFitRoom();
    }

    public void LoadFitRoom()
    {
        // Same loading path as LoadNextSence, but the stored target is Scene05.
        PlayerPrefs.SetInt("loadLevelNum", (int)SCENEID.Scene05);

        StartCoroutine(LoadNextScene());
    }
}
