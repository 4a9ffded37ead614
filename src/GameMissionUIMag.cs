/*
 * Opens and closes the mission popup that holds the briefing panel, and its behavior depends on
 * the scene's build index. In build index 2 it pops in with a two-stage scale tween and tracks
 * itself on UIManageSelectLevel.stateStack. In higher indices it snaps to full scale on open and
 * deactivates at once on close. Opening reloads level info, refreshes GameMainMissionUIMag and
 * shows the background. Tween stages are chained with Invoke by method name, each delayed by the
 * tween's current duration. GoBtn spends one energy to reload the current scene.
 */
using UnityEngine;

public class GameMissionUIMag : MonoBehaviour, IClearInterface
{
    private static GameMissionUIMag instance;
    public static GameMissionUIMag Instance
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
    public TweenScale myScale;
    public TweenPosition myTweenPosition;
    public TweenAlpha missionAlpha;
    public UILabel missionNum;
    public Transform backGround;
    /// <summary>
    /// Tracks whether the popup is open; OpenBg copies it to the background's active state.
    /// </summary>
    bool openBg;
    public float delayOpenBg = 0.1f;

    /// <summary>
    /// The overshoot on open: the popup grows from 0.5 to 1.2 in 0.2 seconds, then eases from 1.2
    /// back to 1 in 0.1 seconds.
    /// </summary>
    const float scaleMul = 1.2f;
    const float bgDur = 0.01f;
    const float mainDur = 0.2f;
    const float secMainDur = 0.1f;
    const float delayTime = 0.0f;

    public UIManageSelectLevel uiManage;
    private UIManageScene uiSceneManage;

    void Awake()
    {
        instance = this;
        myScale.PlayReverse();
        // uiSceneManage is assigned only when the build index is above 2, and the code that uses
        // it depends on that.
        if (Application.loadedLevel > 2)
        {
            uiSceneManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
        }
    }

    void Start()
    {
        if (Application.loadedLevel == 2)
        {
            SelectLevelSenceManage.Instance.RegisterStaticReference(Instance);

            // Both branches leave the popup hidden after registering it, until
            // OpenOrCloseMissionUI opens it.
            NGUITools.SetActive(gameObject, false);
        }
        else
        {
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(Instance);

            gameObject.active = false;
        }
    }

    public void ClearStaticReference()
    {
        instance = null;
    }

    public void SwitchToGameRunUI()
    {
        if (Application.loadedLevel == 2)
        {
            // In build index 2 the select-level containers are moved with the argument true before
            // the popup closes.
            GameSelectLevelUIMag.Instance.TopContainerMove(true);
            GameSelectLevelUIMag.Instance.CenterContainerUIMove(true);
            GameSelectLevelUIMag.Instance.BottomContainerMove(true);
        }
        OpenOrCloseMissionUI(false);
    }

    public void OpenOrCloseMissionUI(bool isOpen = true)
    {
        // The state is set to GameMissionUI on close as well as on open.
        if (Application.loadedLevel == 2)
        {
            uiManage.currentState = UIState.GameMissionUI;
        }
        else
        {
            uiSceneManage.currentState = UIState.GameMissionUI;
        }
        missionNum.text = GameVar.CurrentLevelNum.ToString();
        // The number is hidden first and shown again only on the open path.
        missionNum.gameObject.active = false;
        if (isOpen)
        {
            // This must run before the briefing opens, because GameMainMissionUIMag reads
            // GameLevelManage.gameLevelInfo.
            GameLevelManage.InitialGameLevelInfo();
            if (Application.loadedLevel == 2)
            {
                SelectLevelSenceManage.Instance.GetSwitchSceneNum();
            }
            GameMainMissionUIMag.Instance.OpenOrCloseMainMissionUI();
            myAlpha.PlayReverse();
            OpenMissionUI();

            missionNum.gameObject.active = true;
            openBg = true;
            OpenBg();
        }
        else
        {
            CloseMissionUI();

            openBg = false;
            OpenBg();
        }
    }

    void OpenMissionUI()
    {
        if (Application.loadedLevel > 2)
        {
            transform.localScale = Vector3.one;
        }
        else
        {
            // This Push is paired with the Pop in CloseMissionUI, so opens and closes in build
            // index 2 must alternate to keep the stack balanced.
            UIManageSelectLevel.stateStack.Push(UIState.GameMissionUI);
            SetMyScale(Vector3.one * 0.5f, Vector3.one * scaleMul, mainDur);
            myScale.PlayForward();
            // myScale.duration was just set to mainDur, so NormalMissionUI starts when the
            // 0.5-to-1.2 stage ends, 0.2 seconds later.
            Invoke("NormalMissionUI", myScale.duration);
        }
    }

    void NormalMissionUI()
    {
        // Reversing a 1-to-1.2 tween eases the popup from 1.2 down to 1.
        SetMyScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
        myScale.PlayReverse();
    }

    void CloseMissionUI()
    {
        if (Application.loadedLevel > 2)
        {
            UnEnable();
        }
        else
        {
            UIManageSelectLevel.stateStack.Pop();
            Debug.Log("close mission ui: " + Time.time);
            // Closing grows the popup from 1 to 1.2 in 0.1 seconds, shrinks it to 0.5 in 0.2
            // seconds, then deactivates it, about 0.3 seconds after the call.
            SetMyScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
            myScale.PlayForward();
            Invoke("CloseNormalMissionUI", myScale.duration);
        }
    }

    void CloseNormalMissionUI()
    {
        SetMyScale(Vector3.one * 0.5f, Vector3.one * scaleMul, mainDur);
        myScale.PlayReverse();
        Invoke("UnEnable", myScale.duration);
    }

    void UnEnable()
    {
        NGUITools.SetActive(gameObject, false);
    }

    void SetMyScale(Vector3 from, Vector3 to, float duration)
    {
        myScale.from = from;
        myScale.to = to;
        myScale.duration = duration;
    }

    void OpenBg()
    {
        backGround.gameObject.active = openBg;
    }

    public void GoBtn()
    {
        // If ChangeEnergy(-1) returns false, nothing is logged and no scene loads.
        if (!GameVar.ChangeEnergy(-1))
        {
            return;
        }

        Platform.FlurryLogEvent((int)GlobalVar.FLURRY_RETRY_LEVEL + GameVar.CurrentLevelNum);

        // Reloads the scene's own build index, so the same level restarts.
        int currentLevel = Application.loadedLevel;
        uiSceneManage.currentState = UIState.GameRunUI;
        SwitchToSelectSceneMag.Instance.LoadingScene(currentLevel);
    }
}
