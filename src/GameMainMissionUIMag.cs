/*
 * Fills and fades the level briefing panel from GameLevelManage.gameLevelInfo: the time limit,
 * three drop icons, coin and exp rewards, and the score needed for each star. Awake stores the
 * component in the static Instance, and Start registers it with a scene manager through
 * RegisterStaticReference. It implements IClearInterface so that reference can be set back to
 * null. OpenOrCloseMainMissionUI reads the level data, so gameLevelInfo must be loaded first,
 * which GameMissionUIMag does by calling InitialGameLevelInfo before it. GoBtn logs analytics
 * events and asks SelectLevelSenceManage to load the next scene.
 */
using UnityEngine;

public class GameMainMissionUIMag : MonoBehaviour, IClearInterface
{
    private static GameMainMissionUIMag instance;
    public static GameMainMissionUIMag Instance
    {
        get
        {
            return instance;
        }
        set
        {
            instance = value;
        }
    }
    public TweenAlpha myAlpha;

    public UILabel timeLimit;
    public UILabel coinLabel;
    public UILabel expLabel;

    public UISprite firstDrop;
    public UISprite secondDrop;
    public UISprite thirdDrop;

    public UISprite firstStar;
    public UISprite secondStar;
    public UISprite thirdStar;

    public UILabel firstScore;
    public UILabel secondScore;
    public UILabel thirdScore;

    public UIManageScene uiManage;

    /// <summary>
    /// Prefix of a per-level PlayerPrefs key. Level 4 gives "firstEnterLevel4", which holds 1 once
    /// Go has been pressed on that level in build index 2.
    /// </summary>
    string enterLevelFir = "firstEnterLevel";

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Build index 2 registers with SelectLevelSenceManage; every other scene registers with
        // SwitchToSelectSceneMag.
        if (Application.loadedLevel == 2)
        {
            SelectLevelSenceManage.Instance.RegisterStaticReference(instance);
        }
        else
        {
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(instance);
        }
    }

    public void ClearStaticReference()
    {
        instance = null;
    }

    void Update()
    {

    }

    public void OpenOrCloseMainMissionUI(bool isOpen = true)
    {
        // Opening plays the alpha tween in reverse and closing plays it forward, so forward is the
        // fade-out. Every field is refilled on each open because the current level may have
        // changed. Only closing plays the button sound.
        if (isOpen)
        {
            myAlpha.PlayReverse();
            SetTimeLimit();
            SetDrop();
            SetPassAward();
            SetStarShow();
        }
        else
        {
            myAlpha.PlayForward();
            SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        }
    }

    public void SwitchToGameRunUI()
    {
        GameMissionUIMag.Instance.SwitchToGameRunUI();
    }

    public void CloseMainMissionUI()
    {
        GameMissionUIMag.Instance.OpenOrCloseMissionUI(false);
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
    }

    void SetTimeLimit()
    {
        timeLimit.text = GameLevelManage.gameLevelInfo.time_limit.ToString() + "s";
    }

    void SetDrop()
    {
        // PropVar turns each drop ID into a sprite name, and the three slots are filled
        // independently.
        int firstID = GameLevelManage.gameLevelInfo.firstDrop;
        string firstSpriteName = PropVar.GetPropSpriteName(firstID);
        firstDrop.spriteName = firstSpriteName;

        int secondID = GameLevelManage.gameLevelInfo.secondDrop;
        string secondSpriteName = PropVar.GetPropSpriteName(secondID);
        secondDrop.spriteName = secondSpriteName;

        int thirdID = GameLevelManage.gameLevelInfo.thirdDrop;
        string thirdSpriteName = PropVar.GetPropSpriteName(thirdID);
        thirdDrop.spriteName = thirdSpriteName;
    }

    void SetPassAward()
    {
        coinLabel.text = GameLevelManage.gameLevelInfo.reward_coin.ToString();
        expLabel.text = GameLevelManage.gameLevelInfo.reward_exp.ToString();
    }

    void SetStarShow()
    {
        // The stars already earned on the current level, truncated to an int.
        int starCount = (int)GameVar.GetLevelStarCount(GameVar.CurrentLevelNum);
        firstScore.text = GameLevelManage.gameLevelInfo.scoreOneStar.ToString();
        secondScore.text = GameLevelManage.gameLevelInfo.scoreTwoStar.ToString();
        thirdScore.text = GameLevelManage.gameLevelInfo.scoreThreeStar.ToString();

        // These checks are cumulative, not exclusive, so three stars clears all three slots. Each
        // slot is set both ways, since the briefing is reused from one level to the next.
        thirdStar.fillAmount = starCount >= 3 ? 0.0f : 1.0f;
        thirdScore.gameObject.active = starCount < 3;

        // Worked example with starCount 2: the third star keeps fillAmount 1 and its score stays
        // shown, while the second and first stars get 0 and their scores are hidden.
        secondStar.fillAmount = starCount >= 2 ? 0.0f : 1.0f;
        secondScore.gameObject.active = starCount < 2;

        firstStar.fillAmount = starCount >= 1 ? 0.0f : 1.0f;
        firstScore.gameObject.active = starCount < 1;
    }

    public void GoBtn()
    {
        // Clearing firstGuide means this tutorial step is counted only once. The event ID is the
        // FLURRY_TUTORIAL base plus the running tutorial count.
        if (GameGuideManage.firstGuide)
        {
            GameGuideManage.firstGuide = false;

            GlobalVar.tutorial_count++;
            Platform.FlurryLogEvent((int)GlobalVar.FLURRY_TUTORIAL + GlobalVar.tutorial_count);
        }

        if (Application.loadedLevel == 2)
        {
            // Event IDs add the level number to a base constant, so level 7 logs
            // FLURRY_ENTER_LEVEL + 7.
            Platform.FlurryLogEvent((int)GlobalVar.FLURRY_ENTER_LEVEL + GameVar.CurrentLevelNum);
            string key = enterLevelFir + GameVar.CurrentLevelNum;
            // The first-entry event fires only while the key is missing or 0. Setting it to 1
            // makes later presses skip it.
            if (PlayerPrefs.GetInt(key, 0) == 0)
            {
                PlayerPrefs.SetInt(key, 1);
                Platform.FlurryLogEvent((int)GlobalVar.FLURRY_FIRST_ENTER_LEVEL + GameVar.CurrentLevelNum);
            }
        }

        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        // Only the enter events depend on the build index; the next scene loads from any scene.
        SelectLevelSenceManage.Instance.LoadNextSence();
    }
}
