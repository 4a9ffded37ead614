/*
 * Runs the pause panel. Opening scales it up, and after the tween ends RevMainTweenScale sets
 * Time.timeScale to 0. Closing restores time first, then chains CloseTweenScale and CloseBg
 * through Invoke. currentState is saved on open and restored on close.
 */
using UnityEngine;
using Object = UnityEngine.Object;
public class PauseUIControl : MonoBehaviour
{
    /// <summary>
    /// The panel overshoots to 1.2 times its size before settling back to one.
    /// </summary>
    const float scaleMul = 1.2f;//放大倍数

    const float bgDur = 0.01f;//bg缩放持续时间
    const float mainDur = 0.2f;//主要的缩放持续时间
    const float secMainDur = 0.1f;
    const float delayTime = 0;//延迟

    public TweenScale bgTweenScale;//控制bg的tweenScale 组件
    public TweenScale mainTweenScale;//控制界面的tweenScale机制 组件

    public Transform bg;//背景

    public UIManageScene uiManage;

    public UIManageScene uiSceneManage;

    public Transform retryBtn;

    void Start()
    {
        uiSceneManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();    
    }
   
    //打开组件
    public void OpenPauseUI()
    {
        System.GC.Collect();
        if((int)GlobalInf.CurrentQuality >= 200 && Application.loadedLevel != (int)SCENEID.Scene05)
        {
            Camera.main.GetComponent<BlurEffect>().enabled = true;            
        }
        // Drops callbacks still pending from an earlier open or close so they do not fire in the
        // middle of this animation.
        CancelInvoke();
        NGUITools.SetActive(bg.gameObject, true);
        PlayMainTweenScale();

        // The saved state is restored by ClosePauseUI.
        uiManage.previousState = uiManage.currentState;
        uiManage.currentState = UIState.GameTipUI;

        if (GameVar.ADFree == 0)
        {
            Platform.ShowFeatureView();
        }

        // In small-game mode, retry is greyed out and its button disabled.
        if(ExecuteEnter.inSmallGameMode)
        {
            retryBtn.GetComponent<UISprite>().color = Color.black;
            retryBtn.GetComponent<UIButton>().enabled = false;
        }
    }

    //关闭组件
    public void ClosePauseUI()
    {
        if ((int)GlobalInf.CurrentQuality >= 200 && Application.loadedLevel != (int)SCENEID.Scene05)
        {
            Camera.main.GetComponent<BlurEffect>().enabled = false;
        }  
        // Invoke runs on scaled time, so time has to be resumed before the close chain is
        // scheduled; with timeScale at 0 it would never fire.
        Time.timeScale = 1;
        CancelInvoke();
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
        mainTweenScale.PlayForward();
        Invoke("CloseTweenScale", mainTweenScale.duration);

        uiManage.currentState = uiManage.previousState;
        Platform.HideFeatureView();
    }

    //设置界面
    void SetMainTweenScale(Vector3 from, Vector3 to, float duration = 1, float delay = 0)
    {
        mainTweenScale.from = from;
        mainTweenScale.to = to;
        mainTweenScale.duration = duration;
        mainTweenScale.delay = delay;
    }

    //设置背景的tween scale事件机制
    void SetBgTweenScale(Vector3 from, Vector3 to, float duration = 1, float delay = 0)
    {
        bgTweenScale.from = from;
        bgTweenScale.to = to;
        bgTweenScale.duration = duration;
        bgTweenScale.delay = delay;
    }

    //播放界面的tween Scale事件
    void PlayMainTweenScale()
    {
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur);
        mainTweenScale.PlayForward();
        // Time freezes only after this grow tween has played, so the panel animates in before the
        // game stops.
        Invoke("RevMainTweenScale", mainTweenScale.duration);
    }

    //恢复界面的tween Scale事件
    void RevMainTweenScale()
    {
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
        mainTweenScale.PlayReverse();
        Time.timeScale = 0;
    }

    //关闭背景缩放
    void CloseTweenScale()
    {
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, 0.3f);
        mainTweenScale.PlayReverse();
        // The background stays active until the reverse tween has had its full 0.3 seconds.
        Invoke("CloseBg", mainTweenScale.duration);
    }

    //关闭界面缩放
    void CloseUITween()
    {
        SetMainTweenScale(Vector3.zero, Vector3.one, mainDur);
        mainTweenScale.PlayReverse();
        Invoke("CloseBg", mainDur - bgTweenScale.duration);
    }

    //设置界面隐藏
    void CloseBg()
    {
        NGUITools.SetActive(bg.gameObject, false);
    }

    //按钮事件响应
    public void Retry()
    {
        // Reloads the current scene by its index through the loading path, and logs an event
        // offset by the current level number.
        SCENEID thisLevel = (SCENEID)Application.loadedLevel;

        uiSceneManage.currentState = UIState.GameRunUI;
        SwitchToSelectSceneMag.Instance.LoadingScene((int)thisLevel);
        Platform.FlurryLogEvent((int)GlobalVar.FLURRY_RETRY_LEVEL + GameVar.CurrentLevelNum);
    }

    public void MenuBtn()
    {
        if (GameVar.inEndlessMode)
        {
            float time = Time.timeSinceLevelLoad;
            // The stage is the scene's offset from Scene01.
            int stage = Application.loadedLevel - (int)(SCENEID.Scene01);
            int duration = -1;
            // Play time in seconds is bucketed: over 60 up to 300 gives 1, up to 600 gives 2, and
            // over 600 gives 3. A minute or less logs nothing.
            if (time > 60 && time <= 300)
            {
                duration = 1;
            }
            else if (time > 300 && time <= 600)
            {
                duration = 2;
            }
            else if (time > 600)
            {
                duration = 3;
            }

            if (duration != -1)
            {
                // Example: stage 2 with 400 seconds gives 2*3 + 2 = 8, added to the endless-time
                // event base.
                int plusEvt = stage * 3 + duration;
                Platform.FlurryLogEvent((int)GlobalVar.FLURRY_ENDLESS_TIME + plusEvt);
            }

            GameRunUIManage.Instance.ExitEndlessMode();
        }


        SwitchToSelectSceneMag.Instance.LoadingScene((int)SCENEID.SelectLevel);
    }
}
