/*
 * Runs the end-of-level win screen. OpenGameWinUI adds the remaining timer to the score, stores
 * the level's score and stars, grants rewards and one random drop, unlocks the next level and
 * slides the panel in. The exp and gold count-up (UpdateUI) either runs at once or waits until a
 * level-up or rating popup closes and calls it back through that popup's static delegate.
 * SetStartUI reveals stars on timers and sets delayTime, which SetWinLabel waits for before
 * counting. Awake registers the instance so ClearStaticReference can null the static instance and
 * event on scene switch.
 */
using UnityEngine;
using System.Collections;

public class GameWinUIManage : MonoBehaviour, IClearInterface {

    /// <summary>
    /// Set in Awake and nulled by ClearStaticReference, so it is only valid while this scene's
    /// object exists.
    /// </summary>
    private static GameWinUIManage instance = null;
    public static GameWinUIManage Instance {
        get {
            return instance;
        }
        set {
            instance = value;
        }
    }

    public delegate void GameWinHandler();
    /// <summary>
    /// Raised once per OpenGameWinUI call, after the next level is unlocked; cleared along with
    /// instance.
    /// </summary>
    public static event GameWinHandler gameWinEvent;

    public TweenPosition myTweenPos;
    public GameTopUIManage gameTopUIManage;
    public UILabel expLabel;
    public UILabel goldLabel;
    public UILabel dialogLabel;
    public UISprite leftStar, middleStar, rightStar;

    public UIManageScene uiManage;
    [SerializeField]
    Transform mainBg;
    PublicSenceData senceData;
    PublicWeaponData weaponData;

    public AudioClip clip;
    private Transform myTrans;
    private GameObject uiRoot;

    public static bool winTheGame = false;

    public GameObject dialogObj;

    public AudioClip[] starClip;

    /// <summary>
    /// Set when a popup will call UpdateUI later, so OpenGameWinUI does not also call it directly.
    /// </summary>
    private bool hasShow;
    /// <summary>
    /// Set by AgainBtn; while true, UpdateUI skips the GameEndState message.
    /// </summary>
    private bool agaBtn;
    /// <summary>
    /// Seconds SetWinLabel waits before counting, so the numbers start after the last star appears.
    /// </summary>
    private float delayTime;

    private string winStr = "firstWinGame";
    private string winLevelFir = "firstWinLevel";

    void Awake() {
        instance = this;
        myTrans = transform;
        uiManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        // Lets the scene switcher call ClearStaticReference, so a later scene does not reach this
        // destroyed instance or old event subscribers.
        SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
        uiRoot = GameObject.Find("UI Root");
    }

    public void ClearStaticReference () {
        instance = null;
        gameWinEvent = null;
    }

    void Start() {
        dialogObj.gameObject.SetActiveRecursively(false);
    }

    /// <summary>
    /// Hides all three stars so SetStartUI can reveal only the stars earned this time.
    /// </summary>
    void IniStarUI() {
        leftStar.gameObject.active = false;
        middleStar.gameObject.active = false;
        rightStar.gameObject.active = false;
    }

    public void OpenGameWinUI() {
        if (ExecuteEnter.inSmallGameMode) {
            return;
        }
        GameObject go = GameObject.Find("SenceTaskUI");
        if (go != null) {
            go.gameObject.SetActiveRecursively(false);
            SenceTaskUI.isOpen = false;
        }
        IniStarUI();
        hasShow = false;
        winTheGame = true;

        GameVar.gameWin = true;
        // The timer's value times 100 becomes bonus score, e.g. score 1200 with Timer 15.3 gives
        // 2730 after the int cast.
        float score = GameVar.GetScore() + GameObject.Find("UI Root/Camera").GetComponent<GameRunUI>().Timer * 100f;
        GameVar.SetScore((int)score);
        GameLevelManage.ArriveStarRequire();
        gameTopUIManage.UpdateUI();
        GameRunUIManage.Instance.CloseWeaponShop();
        SoundManage.Instance.bgAudio.loop = false;
        SoundManage.Instance.PlayBgClip(clip);
        DispatchMessage.Instance().MessageDispatch(2, 1, Message.TO_NULL_WEAPON, 0, null);
        uiManage.currentState = UIState.GameWinUI;
        myTweenPos.PlayForward();
        GameLevelManage.SetLevelScore(GameVar.GetScore());
        GameLevelManage.SetLevelStar((int)GameVar.GetStarNum());
        GameVar.SetLevels(GameLevelManage.gameLevelInfo.reward_exp);
        GameVar.SetCoins(GameLevelManage.gameLevelInfo.reward_coin);
        GameVar.UpdateGainBossCount(1);
        // The level-up popup's own open method resets this key to 0, so the popup shows once per
        // level gained.
        int levelUpNum = PlayerPrefs.GetInt("LevelUP", 0);
        if (levelUpNum == 1) {
            // UpdateUI is deferred until the popup closes.
            LevelUpUIManage.onCloseLevelUp += UpdateUI;
            uiManage.OpenLevelUpUI();
            hasShow = true;
        }
        // 获得第一关
        if (GameVar.CurrentLevelNum == 1) {
            // A 0 key means the first level has never been won, so the rating popup is shown
            // instead of ads, once.
            if (PlayerPrefs.GetInt(winStr, 0) == 0) {
                PlayerPrefs.SetInt(winStr, 1);
                Invoke("DelayShowRating", 0.4f);
                hasShow = true;
            }
            else {
            if (GameVar.ADFree != 1) {
                DelayShowAds();
            }
        }
        }
        else if (GameVar.CurrentLevelNum > 1) {
            if (GameVar.ADFree != 1) {
                DelayShowAds();
            }
        }
        // Neither popup was opened, so the reward count-up starts now.
        if (!hasShow) {
            UpdateUI();
        }
        float starNum = GameVar.GetStarNum();
        // Hidden here and shown again by DelayOpen 0.1 s later, which then anchors it.
        mainBg.gameObject.active = false;

        GameVar.SetUnlockedNum(GameVar.CurrentLevelNum + 1);
        Invoke("DelayOpen", 0.1f);

        if(gameWinEvent != null) {
            gameWinEvent();
        }

        // Key such as firstWinLevel3, so event 500 + level is logged only on the first win of each
        // level.
        string strLevelFir = winLevelFir + GameVar.CurrentLevelNum;
        if(PlayerPrefs.GetInt(strLevelFir, 0) == 0) {
            PlayerPrefs.SetInt(strLevelFir, 1);
            Platform.FlurryLogEvent(500 + GameVar.CurrentLevelNum);
        }

        SetDrops();
        Platform.FlurryLogEvent(700 + GameVar.CurrentLevelNum);

        senceData.guideMagScp.slide.gameObject.active = false;
        senceData.guideMagScp.touch.gameObject.active = false;
        if (uiManage.tipsUI != null)
        {
            uiManage.tipsUI.gameObject.SetActiveRecursively(false);
        }
    }

    void SetAnchor() {
        UIWidget widget = myTrans.GetComponent<UIWidget>();
        // Anchors the panel to UI Root, then offsets each edge 2 units outward so it slightly
        // overlaps the screen bounds.
        widget.SetAnchor(uiRoot.transform);

        widget.leftAnchor.absolute = -2;
        widget.rightAnchor.absolute = 2;
        widget.topAnchor.absolute = 2;
        widget.bottomAnchor.absolute = -2;
    }



    void DelayShowAds() {
        bool showAds = false;
        // Within 60 s of enterTime, a full-screen ad is shown only on every second call:
        // levelCount 0 becomes 1 (none), then 2 (shown, reset to 0). After 60 s it is always shown
        // and the counter resets.
        float temp = Time.realtimeSinceStartup - UIManageScene.enterTime;
        if(temp < 60f) {
            UIManageScene.levelCount ++;
            if(UIManageScene.levelCount % 2 == 0 && UIManageScene.levelCount != 0) {
                showAds = true;
                UIManageScene.levelCount = 0;
            }
        }
        else {
            showAds = true;
            UIManageScene.levelCount = 0;
        }

        // The feature view is shown for every non-ad-free win, whatever showAds is.
        if(GameVar.ADFree == 0) {
            Platform.ShowFeatureView();
        }
        if (GameVar.ADFree == 0 && showAds) {
            Platform.ShowFullScreenSmall();
            FullSCreenClosed.onAdsClose = null;
        }
    }

    void DelayShowRating()
    {
            uiManage.OpenRateUI();
            // UpdateUI runs when the rating popup closes.
            RateUI.onCloseRate += UpdateUI;

    }

    void DelayOpen() {
        mainBg.gameObject.active = true;
        SetAnchor();
    }

    public void CloseGameWinUI() {
        myTweenPos.PlayReverse();
    }

    public void AgainBtn() {
        agaBtn = true;
        // Exits the running game before switching the state to the mission UI; previousState keeps
        // the win state.
        DispatchMessage.Instance().MessageDispatch(2, 0, Message.ExitGameRun, 0, null);
        uiManage.previousState = uiManage.currentState;
        uiManage.currentState = UIState.GameMissionUI;
        uiManage.OpenMissionUI();
    }

    public void MenuBtn() {
        SwitchToSelectSceneMag.Instance.LoadingScene(2);
    }

    public void NextBtn() {
        Platform.FlurryLogEvent(900 + GameVar.CurrentLevelNum);
        GameVar.SetWeaponRecommCount(GameVar.GetWeaponRecommCount() + 1);
        GameVar.nextLevel = true;
        SwitchToSelectSceneMag.Instance.LoadingScene(2);

    }

    public void UpdateUI() {
        // Reset so that with zero stars SetWinLabel starts counting with no wait.
        delayTime = 0f;
        gameTopUIManage.UpdateUI();
        SetStartUI();
        if (!agaBtn) {
            DispatchMessage.Instance().MessageDispatch(2, 0, Message.GameEndState, 0, null);
        }
        // Restarts the count-up from 0 on every call.
        StartCoroutine(SetWinLabel());
    }

    IEnumerator SetWinLabel()
    {
        int expGetInLevel = GameVar.GetLevelGetExp();
        int expGetPassLevel = GameLevelManage.gameLevelInfo.reward_exp;
        int expVal = expGetInLevel + expGetPassLevel;

        int coinGetInLevel = GameVar.GetLevelGetCoins();
        int coinGetPassLevel = GameLevelManage.gameLevelInfo.reward_coin;
        int coinVal = coinGetInLevel + coinGetPassLevel;

        float duration = 0.5f;

        // Ten steps over 0.5 s, 0.05 s apart; e.g. expVal 250 shows 25, 50 … 250.
        float maxCount = 10;
        float count = 0;
        expLabel.text = "0";
        goldLabel.text = "0";
        yield return new WaitForSeconds(delayTime);
        while(count < maxCount) {
            count ++;
            // The float division and int cast truncate, so intermediate values round down.
            int tmpExp = (int)((float)expVal * count / maxCount);
            int tmpCoin = (int)((float)coinVal * count / maxCount);
            expLabel.text = tmpExp.ToString();
            goldLabel.text = tmpCoin.ToString();
            yield return new WaitForSeconds(duration / (float)maxCount);
        }

        // Sets the exact totals again, then shows the dialog only after counting ends.
        expLabel.text = expVal.ToString();
        goldLabel.text = coinVal.ToString();
        dialogObj.gameObject.SetActiveRecursively(true);
    }

    /// <summary>
    /// Each extra star is scheduled 0.5 s after the previous one, and delayTime follows the last: 2
    /// stars reveal at 0.2 s and 0.7 s and set delayTime to 0.7.
    /// </summary>
    public void SetStartUI() {
        float starNum = GameVar.GetStarNum();
        if (starNum > 0) {
            Invoke("ActiveLeftStar", 0.2f);
            delayTime = 0.2f;
            if (starNum > 1) {
                Invoke("ActiveMiddleStar", 0.7f);
                delayTime = 0.7f;
                if (starNum > 2) {
                    Invoke("ActiveRightStar", 1.2f);
                    delayTime = 1.2f;
                }
            }
        }
    }

    void ActiveLeftStar() {
        leftStar.gameObject.active = true;
        // starClip needs at least three entries, one per star.
        SoundManage.Instance.PlaySingle(starClip[0]);
    }

    void ActiveMiddleStar() {
        middleStar.gameObject.active = true;
        SoundManage.Instance.PlaySingle(starClip[1]);
    }

    void ActiveRightStar() {
        rightStar.gameObject.active = true;
        SoundManage.Instance.PlaySingle(starClip[2]);
    }

    void SetDrops() {
        // The integer Random.Range excludes its upper bound, so this yields 1, 2 or 3 and exactly
        // one drop id gets a value of 1.
        int randNum = Random.Range(1, 4);
        if (randNum == 1) {
            int id = GameLevelManage.gameLevelInfo.firstDrop;
            PropVar.SetPropNum(id, 1);
        }
        else if (randNum == 2) {
            int id = GameLevelManage.gameLevelInfo.secondDrop;
            PropVar.SetPropNum(id, 1);
        }
        else  if (randNum == 3) {
            int id = GameLevelManage.gameLevelInfo.thirdDrop;
            PropVar.SetPropNum(id, 1);
        }
    }
}
