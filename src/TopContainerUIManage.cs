/*
 * Keeps the top bar's coin, gem, energy and player-level widgets in step with GameVar. Start draws
 * everything once through UpdateUI, then subscribes one handler per GameVar event so that later
 * changes refresh only the affected widget. Awake sets the static instance, and Start registers it
 * for clearing with the scene manager matching the loaded scene index. Scene 7 instead runs its
 * own energy countdown, which follows the level menu's logic.
 */
using System;
using UnityEngine;
using System.Collections;

public class TopContainerUIManage : MonoBehaviour, IClearInterface {
    private const long COOL_TIME = 1200; //unit: second, 15 frame will recovery when 20 minute;<--每20分钟恢复一个体力；
    public UILabel moneyLabel;
    public UILabel gemLabel;
    public UISprite energySprite;
    public UILabel energyFullLabel;
    public UILabel levelLabel;
    public UISprite levelSprite;

    public UILabel energyCountLabel;
    public UILabel energyTimeLabel;//体力倒计时；

    /// <summary>
    /// Used to open the money shop in scenes other than 7.
    /// </summary>
    public UIManageSelectLevel _myUIManage;

    private static TopContainerUIManage instance;//instance
    public UIManageSelectLevel uiManage;
    public MoneyShopUIManage moneyShopUI;

    [SerializeField]
    private TweenScale coinTweenScale;
    [SerializeField]
    private TweenScale gemTweenScale;

    private Transform _myTransform;
    private float timer;

    public static TopContainerUIManage Instance {
        get {
            return instance;
        }
        set {
            instance = value;
        }
    }

    private void Awake() {
        instance = this;
    }

    // Use this for initialization
    void Start() {
        // Indices up to 2 register with SelectLevelSenceManage and 3 to 6 with
        // SwitchToSelectSceneMag. Index 7 starts the countdown, and higher indices do neither.
        int level = Application.loadedLevel;
        if(level <= 2) {
            SelectLevelSenceManage.Instance.RegisterStaticReference(instance);
        } else if(level > 2 && level < 7) {
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
        } else if(level == 7) {//选衣间；
            if(GameVar.GetEnergy() < 15f) {
                StartCoroutine(SetEnergyTime());//set the energy;
            } else {
                energyTimeLabel.text = null;
            }
        }

        UpdateUI();
        // These are static events; OnDestroy removes the handlers again.
        GameVar.energyNumberEvent += UpdateEnergy;
        GameVar.coinNumberEvent += UpdateCoin;
        GameVar.gemsNumberEvent += UpdateGems;
        GameVar.playerLevelEvent += UpdatePlayerLevel;
    }

    void OnDestroy() {
        GameVar.energyNumberEvent -= UpdateEnergy;
        GameVar.coinNumberEvent -= UpdateCoin;
        GameVar.gemsNumberEvent -= UpdateGems;
        GameVar.playerLevelEvent -= UpdatePlayerLevel;
    }

    private IEnumerator SetEnergyTime() {
        // Elapsed ticks become seconds, and whole 1200-second intervals become points; for
        // example, 2500 s gives 2 points with 100 s into the next interval.
        long timeSpan = GameVar.EnergyTimeSpan() / TimeSpan.TicksPerSecond;
        long energy = timeSpan / COOL_TIME;
        float currEnergy = GameVar.GetEnergy() + (int)energy;
        if(currEnergy >= 15f) {
            currEnergy = 15f;
            GameVar.SetEnergy(currEnergy);
            yield return null;
        } else {
            // The whole intervals are added and the stored time moves on by them, so that they are
            // not counted again.
            GameVar.SetEnergy(currEnergy);
            GameVar.SetCurrentTime(GameVar.GetCurrentTime() + energy * COOL_TIME * TimeSpan.TicksPerSecond);
            while(GameVar.GetEnergy() < 15f) {
                // The first round starts at the time left in the part-interval, for example 1200 -
                // 100 = 1100 s. Later rounds start at a full 1200 because the remainder is
                // subtracted.
                long remainTime = COOL_TIME - timeSpan % COOL_TIME;
                timeSpan -= (timeSpan % COOL_TIME);

                while(remainTime > 0) {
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
                // Each finished interval grants one point and restarts the stored time at now; the
                // coroutine ends once energy reaches 15.
                GameVar.SetEnergy(GameVar.GetEnergy() + 1);
                GameVar.SetCurrentTime(DateTime.Now.Ticks);
            }
        }
    }

    public void ClearStaticReference() {
        instance = null;
    }

    void Update() {
    }

    public void UpdateGems() {
        gemLabel.text = GameVar.GetGems().ToString();
    }

    public void UpdateCoin() {
        moneyLabel.text = GameVar.GetCoins().ToString();
    }

    public void UpdateEnergy() {
        // The sprite fills with the missing share, so 6 energy gives 1 - 6/15 = 0.6.
        energySprite.fillAmount = 1 - GameVar.GetEnergy() / 15f;
        energyCountLabel.text = GameVar.GetEnergy().ToString();
        if(GameVar.GetEnergy() == 15f) {
            // Scene 7 runs its own countdown here; the other scenes stop the level menu's.
            if(Application.loadedLevel == 7) {
                energyTimeLabel.text = null;
            } else {
                // Outside scene 7 the level menu's instance must exist, because its coroutines are
                // stopped and its timer label is cleared here.
                GameSelectLevelUIMag.Instance.StopEnergyTime();
                GameSelectLevelUIMag.Instance.energyTimeLabel.text = null;
            }
            energyFullLabel.enabled = true;
        }
    }

    public void UpdatePlayerLevel() {
        float levelF = GameVar.GetLevels();
        // The integer part is the level and the fraction drives the bar, so 4.25 shows Lv4 with a
        // fill of 0.75.
        levelLabel.text = "Lv" + (int)levelF;
        levelSprite.fillAmount = 1 - (levelF - (int)levelF);
    }

    /// <summary>
    /// Updates the UI.
    /// </summary>
    public void UpdateUI() {
        // Redraws every widget from GameVar. Unlike UpdateEnergy, it also hides the full label
        // when energy is below 15.
        moneyLabel.text = GameVar.GetCoins().ToString();
        gemLabel.text = GameVar.GetGems().ToString();
        energySprite.fillAmount = 1 - GameVar.GetEnergy() / 15f;
        if(GameVar.GetEnergy() == 15f) {
            energyFullLabel.enabled = true;
        } else {
            energyFullLabel.enabled = false;
        }
        energyCountLabel.text = GameVar.GetEnergy().ToString();

        float levelF = GameVar.GetLevels();
        levelLabel.text = "Lv " + (int)levelF;
        levelSprite.fillAmount = 1 - (levelF - (int)levelF);
    }

    /// <summary>
    /// 打开商店场景。
    /// </summary>
    public void OpenMoneyShopUI() {
        // Scene 7 uses its own shop panel; other scenes open the shop through the select-level UI
        // manager and play the click sound.
        if(Application.loadedLevel == 7) {
            moneyShopUI.OpenMoneyShopUI();
        } else {
            Debug.Log("top ui open money shop: " + Time.time);
            _myUIManage.OpenMoneyShopUI();
            SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        }
    }

    public void PlayCoinTween(bool play) {
        if(play) {
            coinTweenScale.PlayForward();
        } else {
            // Disabling the tween and snapping the scale back to 1 means a pulse cut short does
            // not leave the icon resized.
            coinTweenScale.enabled = false;
            coinTweenScale.transform.localScale = Vector3.one;
        }
    }

    public void PlayGemTween(bool play) {
        if(play) {
            gemTweenScale.PlayForward();
        } else {
            gemTweenScale.enabled = false;
            gemTweenScale.transform.localScale = Vector3.one;
        }
    }

}
