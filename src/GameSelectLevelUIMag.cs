/*
 * Drives the level-selection screen. It places the level entries and scrolls toward the newest
 * unlocked one. It shows the energy count with a live recovery countdown and darkens menu buttons
 * whose features are still locked. Button callbacks open other panels through uiManage, slide the
 * centre, bottom and top containers with their tweens, play the click sound and log an analytics
 * event. Awake sets the static instance, which Start needs in order to register it with
 * SelectLevelSenceManage so that ClearStaticReference can null it later. Energy changes reach the
 * label through GameVar.energyNumberEvent, and TopContainerUIManage stops the countdown through
 * StopEnergyTime when the bar is full.
 */
using System;
using UnityEngine;
using System.Collections;

public class GameSelectLevelUIMag : MonoBehaviour, IClearInterface {
    /// <summary>
    /// Seconds per energy point; SetEnergyTime converts elapsed ticks to seconds before dividing by
    /// this.
    /// </summary>
    private const long COOL_TIME = 1200; //unit: second, 15 frame will recovery when 20 minute;<--每20分钟恢复一个体力；
    private static GameSelectLevelUIMag instance;//instance
    public TweenAlpha myAlpha;
    public TweenPosition myPos;
    public TweenPosition bottomContainerTweenPos;//底部ui界面动画
    public TweenPosition TopContainerTweenPos;//顶部界面动画

    private UIGrid myGrid;
    public UISprite winBtn, loseBtn;
    public UISprite lockBtn;
    private UISprite spriteInstance; //<--临时sprite实例
    private UIScrollView myScrollView;

    public UILabel energyCountLabel;
    public UILabel energyTimeLabel;//体力倒计时；
    public UIManageSelectLevel uiManage;
    private Transform myTrans;

    public UIButton specialBtn;
    public UIButton fittingBtn;
    public UIButton lotteryBtn;
    public UIButton levelBtn;
    public UIButton endlessBtn;
    /// <summary>
    /// Start deactivates all of these, and ShowLight turns on one by index.
    /// </summary>
    public GameObject[] lights;

    public delegate void SelectLevelGuide();
    /// <summary>
    /// Optional hook that SwitchToMissionUI fires after a level entry is clicked; when it is null,
    /// nothing extra runs.
    /// </summary>
    public static SelectLevelGuide guideSelectLevel;

    /// <summary>
    /// Placeholder until Start reads the saved count, which then sets both the entries' lock states
    /// and the scroll offset.
    /// </summary>
    private int currentUnlockLevelNum = 1;
    /// <summary>
    /// Keeps the handle of the asynchronous load of scene 0 started by LoadNextScene.
    /// </summary>
    private AsyncOperation myOperation;

    /// <summary>
    /// Gets or sets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static GameSelectLevelUIMag Instance {
        get { return instance; }
        set { instance = value; }
    }

    /// <summary>
    /// Initialize the data field and other stuff in Awake() function.
    /// </summary>
    private void Awake() {
        instance = this;

        //Set the positions.
        int parWidth = Screen.width + 100;
        // The slide distance is twice the padded screen width, and very narrow screens fall back
        // to 535. For example, width 800 gives to.x = -1800, and width 200 gives 300, which
        // becomes 535, so to.x = -1070.
        if(parWidth <= 320) {
            parWidth = 535;
        }
        myPos.to = new Vector3(parWidth * -2, 0, 0);

        myTrans = transform;
    }
   
    /// <summary>
    /// The function is called before the first frame update.
    /// </summary>
    private void Start() {
        currentUnlockLevelNum = GameVar.GetUnlockedLevelNum();//set the current unlocked number of levels;<--设置当前已经开始的关卡数
        
        // Registration lets the scene manager call ClearStaticReference later, which nulls the
        // static Instance.
        SelectLevelSenceManage.Instance.RegisterStaticReference(instance);        
        myScrollView = myTrans.FindChild("Scroll View").GetComponent<UIScrollView>();//获得scrollview;
        myGrid = myScrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
        int num = 0;
        // Children are walked from last to first, so the last grid child gets index 0 and the
        // first gets childCount - 1. Each BigLevel receives its index together with the unlock
        // count.
        for(int i = myGrid.transform.childCount - 1; i >= 0; i--) {
            BigLevel temp = myGrid.GetChild(i).GetComponent<BigLevel>();
            temp.SetPara(num, currentUnlockLevelNum);//set each's unlock or not;<--分别设置每个是否已解锁
            num++;
        }

        //2个滚动条共20个格子，每个大约是： 滚动条比例* 2 / 10---》前10个。 
        //                               滚动条比例* 2 / 11---》后9个格子，
        if(currentUnlockLevelNum > 3) {
            if(currentUnlockLevelNum < 11) {
                myScrollView.Scroll(((float)(currentUnlockLevelNum - 3) * 2) / 10);
                myScrollView.UpdatePosition();
            } else {
                myScrollView.Scroll(((float)(currentUnlockLevelNum - 11) * 2) / 11 + 1.5f);
                myScrollView.UpdatePosition();
            }
        }

        //init the lights to false;
        for(int i = 0; i < lights.Length; i++) {
            lights[i].SetActiveRecursively(false);
        }

        //init the energy count label;
        GameVar.energyNumberEvent += SetEnergyCountLabel;
        energyCountLabel.text = GameVar.GetEnergy().ToString();//<--显示初始体力
        // Below the cap of 15 the countdown coroutine runs; at the cap the timer label is blanked
        // instead.
        if(GameVar.GetEnergy() < 15f) {
            StartCoroutine(SetEnergyTime());//set the energy;
        } else {
            energyTimeLabel.text = null;
        }

        // When the ad-free event fires, SetUIAnchor re-anchors and re-lays out the scroll view.
        GameVar.adFreeEvent += SetUIAnchor;

        uiManage.currentState = UIState.SelectLevelUI;

        StartCoroutine(UnlockFunc());
    }

    public void ClearStaticReference() {
        instance = null;
    }

    private void OnDestroy() {
        GameVar.energyNumberEvent -= SetEnergyCountLabel;
    }

    /// <summary>
    /// Switchs to daily land ui. --> 切换至每日挑战ui界面
    /// </summary>
    public void SwitchToDailyLandUI() {
        uiManage.OpenDailyLandUI();
    }

    /// <summary>
    /// Sitchs to mission ui. --> 切换至关卡信息界面
    /// </summary>
    public void SwitchToMissionUI() {
        // The clicked entry's LevelNum child label supplies the level number, and int.Parse throws
        // if that text is not an integer.
        Transform myParentTrans = UIButton.current.transform;//<--登录此脚本的button
        UILabel levelNumLabel = myParentTrans.FindChild("LevelNum").GetComponent<UILabel>();
        GameVar.CurrentLevelNum = int.Parse(levelNumLabel.text);//set the current level number;
        SelectLevelSenceManage.Instance.GetSwitchSceneNum();
        // The mission panel's GameObject is activated before OpenOrCloseMissionUI is called on it.
        NGUITools.SetActive(GameMissionUIMag.Instance.gameObject, true);//激活GameMissionUIMag组件
        GameMissionUIMag.Instance.OpenOrCloseMissionUI(true);
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);

        if(guideSelectLevel != null) {
            guideSelectLevel();
        }
    }

    public void SwitchToLotteryUI() {
        BottomContainerMove(true);
        uiManage.OpenLotteryUI();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        // Deactivates the first child of the clicked button.
        UIButton.current.transform.GetChild(0).gameObject.active = false;
        Platform.FlurryLogEvent(1702);
    }

    public void SwitchToCombin() {
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        OpenOrCloseSelectLevelUI(false);
        uiManage.OpenCombinUI();
        Platform.FlurryLogEvent(1707);
    }

    public void SwitchToLevelRewardUI() {
        BottomContainerMove(true);
        uiManage.OpenLevelAward();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        UIButton.current.transform.GetChild(0).gameObject.active = false;
        Platform.FlurryLogEvent(1704);
    }

    public void SwitchToAchievementUI() {
        BottomContainerMove(true);
        uiManage.OpenAchievementUI();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        Platform.FlurryLogEvent(1706);
    }

    public void SwitchToWeaponShop() {
        BottomContainerMove(true);
        uiManage.OpenWeaponShop();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        Platform.FlurryLogEvent(1708);
    }

    public void SwitchToGiftShopping() {
        OpenOrCloseSelectLevelUI(false);
        uiManage.OpenGiftShop();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
    }

    /// <summary>
    /// Opens the or close select level UI.
    /// </summary>
    /// <param name="isOpen">If set to <c>true</c> open the UI else close.</param>
    /// 返回到选择关卡界面默认调用参数；
    public void OpenOrCloseSelectLevelUI(bool isOpen = true) {
        // Opening plays the centre and bottom tweens in reverse and sets the state back to
        // SelectLevelUI. Closing plays them forward, sending the centre toward myPos.to as set in
        // Awake.
        if(isOpen) {
            CenterContainerUIMove(false);
            BottomContainerMove(false);
            uiManage.currentState = UIState.SelectLevelUI;
        } else {
            CenterContainerUIMove(true);
            BottomContainerMove(true);
        }
    }

    public void CenterContainerUIMove(bool isLeft = true) {
        // Enabling the position tween first lets it play even if it was disabled before.
        myPos.enabled = true;
        if(isLeft) {
            myAlpha.PlayForward();
            myPos.PlayForward();
        } else {
            myAlpha.PlayReverse();
            myPos.PlayReverse();
        }
    }

    public void BottomContainerMove(bool isDown = true) {
        if(isDown) {
            bottomContainerTweenPos.PlayForward();
        } else {
            bottomContainerTweenPos.PlayReverse();
        }
    }

    public void TopContainerMove(bool isUp = true) {
        if(isUp) {
            TopContainerTweenPos.PlayForward();
        } else {
            TopContainerTweenPos.PlayReverse();
        }
    }

    public void SetEnergyCountLabel() {
        energyCountLabel.text = GameVar.GetEnergy().ToString();//set the current poder
    }

    public void StopEnergyTime() {
        // Stops every coroutine on this component, not only the countdown, so a running UnlockFunc
        // or scene load stops as well.
        StopAllCoroutines();
    }

    /// <summary>
    /// Offline catch-up: the seconds elapsed since the last stored time are turned into whole
    /// points. If the total reaches 15 it is clamped, saved, and no countdown starts. Otherwise
    /// the catch-up points are added, the stored time moves on by their intervals, and the
    /// countdown starts from the part-interval already elapsed.
    /// </summary>
    private IEnumerator SetEnergyTime() {
        long timeSpan = GameVar.EnergyTimeSpan() / TimeSpan.TicksPerSecond;
        long energy = timeSpan / COOL_TIME;
        float currEnergy = GameVar.GetEnergy() + (int)energy;
        if(currEnergy >= 15f) {
            currEnergy = 15f;
            GameVar.SetEnergy(currEnergy);
            yield return null;
        } else {
            GameVar.SetEnergy(currEnergy);
            GameVar.SetCurrentTime(GameVar.GetCurrentTime() + energy * COOL_TIME * TimeSpan.TicksPerSecond);
            while(GameVar.GetEnergy() < 15f) {
                // This is the time left in the current interval; for example, 3000 s elapsed gives
                // 1200 - 600 = 600 s. The next line drops the remainder, so every later round
                // counts a full 1200 s.
                long remainTime = COOL_TIME - timeSpan % COOL_TIME;
                timeSpan -= (timeSpan % COOL_TIME);

                while(remainTime > 0) {
                    // Decrementing before display makes the first label one second short, so 600
                    // shows 09:59. The last label shows 00:00 before the point is granted.
                    remainTime--;
                    long minutes = remainTime / 60;
                    long seconds = remainTime % 60;
                    string minuTex, secTex;
                    if(minutes < 10) {
                        minuTex = "0" + minutes;
                    } else {
                        minuTex = minutes.ToString();
                    }
                    if(seconds < 10) {
                        secTex = "0" + seconds;
                    } else {
                        secTex = seconds.ToString();
                    }
                    energyTimeLabel.text = minuTex + ":" + secTex;
                    yield return new WaitForSeconds(1f);
                }
                // Grants the point and restarts the stored time at now, so the next interval is
                // measured from here. The outer loop ends once energy reaches 15.
                GameVar.SetEnergy(GameVar.GetEnergy() + 1);
                GameVar.SetCurrentTime(DateTime.Now.Ticks);
            }
        }
    }

    public void QuitGame() {
        uiManage._quitGameUI.GetComponent<QuitGameUI>().OpenQuitGameUI();
    }

    public void SetUIAnchor() {
        UIPanel anchor = myScrollView.GetComponent<UIPanel>();
        anchor.SetAnchor(myTrans);
        // scrollViewUIAnchor holds the offsets in left, right, bottom, top order. The default
        // gives 0 for left and right and -2 for bottom and top, relative to this transform.
        anchor.leftAnchor.absolute = (int)scrollViewUIAnchor.x;
        anchor.rightAnchor.absolute = (int)scrollViewUIAnchor.y;
        anchor.bottomAnchor.absolute = (int)scrollViewUIAnchor.z;
        anchor.topAnchor.absolute = (int)scrollViewUIAnchor.w;
        anchor.UpdateAnchors();
        // Zeroing both positions and requesting a grid reposition lays the entries out again
        // inside the new panel bounds.
        anchor.transform.localPosition = Vector3.zero;
        myGrid.transform.localPosition = Vector3.zero;
        myGrid.repositionNow = true;
    }

    Vector4 scrollViewUIAnchor = new Vector4(0, 0, -2, -2);

    /// <summary>
    /// 转入到换装界面。
    /// </summary>
    public void SwitchToFitRoom() {
        // Records the fitting-room guide flag, then hands the switch to SelectLevelSenceManage
        // with scene number 7.
        PlayerPrefs.SetInt("FitRoomGuide", 1);
        SelectLevelSenceManage.Instance.SceneNum = 7;
        SelectLevelSenceManage.Instance.NoEnergySence();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        Platform.FlurryLogEvent(1705);
    }
    public void SwitchToEndlessMode() {
        GameGuideManage.clickEndless = true;
        uiManage.OpenEndlessModeUI();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        Platform.FlurryLogEvent(1709);
    }
    public void BackBtn() {
        // stateStack is static, so it is emptied here before leaving for scene 0.
        UIManageSelectLevel.stateStack.Clear();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        LoadNextSence();
    }
    public void LoadNextSence() {
        // Stores 1 under loadLevelNum, then loads build index 0 asynchronously.
        PlayerPrefs.SetInt("loadLevelNum", 1);
        StartCoroutine(LoadNextScene());
    }
    /// <summary>
    /// 换至下一场景。
    /// </summary>
    private IEnumerator LoadNextScene() {
        myOperation = Application.LoadLevelAsync(0);
        yield return myOperation;
    }
    public void SwitchToSGameUI() {
        uiManage.OpenSGameUI();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        GameGuideManage.clickSGame = true;
        Platform.FlurryLogEvent(1703);
    }
    public void SwitchToTaskUI() {
        uiManage.OpenTaskUI();
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        Platform.FlurryLogEvent(1701);
    }
    /// <summary>
    /// 解锁函数。
    /// </summary>
    private IEnumerator UnlockFunc() {
        // After one frame, each feature below its unlock count has its click handlers replaced by
        // OnUnlockFunc and its button blacked out. The thresholds are 7 for levelBtn, 6 for
        // lottery, 5 for endless, 3 for fitting and 2 for special. For example, 4 unlocked locks
        // only the level, lottery and endless buttons.
        yield return null;
        int levelNum = GameVar.GetUnlockedLevelNum();
        if(levelNum < 7) {
            levelBtn.onClick.Clear();
            levelBtn.onClick.Add(new EventDelegate(OnUnlockFunc));
            SetBtnColor(levelBtn);
        }
        if(levelNum < 6) {
            lotteryBtn.onClick.Clear();
            lotteryBtn.onClick.Add(new EventDelegate(OnUnlockFunc));
            SetBtnColor(lotteryBtn);
        }
        if(levelNum < 5) {
            endlessBtn.onClick.Clear();
            endlessBtn.onClick.Add(new EventDelegate(OnUnlockFunc));
            SetBtnColor(endlessBtn);
        }
        if(levelNum < 3) {
            fittingBtn.onClick.Clear();
            fittingBtn.onClick.Add(new EventDelegate(OnUnlockFunc));
            SetBtnColor(fittingBtn);
        }
        if(levelNum < 2) {
            specialBtn.onClick.Clear();
            specialBtn.onClick.Add(new EventDelegate(OnUnlockFunc));
            SetBtnColor(specialBtn);
        }
    }

    public void ShowLight(int index) {
        // index must lie within lights; an out-of-range value throws.
        lights[index].SetActiveRecursively(true);
    }

    /// <summary>
    /// 解锁函数：点击按钮变暗。
    /// </summary>
    public void OnUnlockFunc() {
        // The tips open first, and the message is picked by the clicked button's GameObject name.
        // A name outside these five gets no text set here.
        uiManage.OpenTips();
        if(UIButton.current.name == "FittingRoom") {
            uiManage.SetTips("Unlock after mission 2");
        } else if(UIButton.current.name == "GameBtn") {
            uiManage.SetTips("Unlock after mission 1");
        } else if(UIButton.current.name == "LevelAward") {
            uiManage.SetTips("Unlock after mission 6");
        } else if(UIButton.current.name == "Lottery") {
            uiManage.SetTips("Unlock after mission 5");
        } else if(UIButton.current.name == "EndlessMode") {
            uiManage.SetTips("Unlock after mission 4");
        }

    }

    private void SetBtnColor(UIButton btn) {
        // Setting black for default, hover and pressed keeps the button dark in every touch state.
        btn.defaultColor = Color.black;
        btn.hover = Color.black;
        btn.pressed = Color.black;
    }
}
