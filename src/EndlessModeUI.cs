/*
 * Runs the endless-mode scene-selection panel. Awake maps each of the four background button names
 * to a scene number from 3 to 6. Opening plays a grow tween and then a settle tween, which also
 * anchors the panel. Closing pops the UI state stack, bounces and then shrinks the panel, and
 * finally hides it. Every open and close cancels pending Invoke steps, so a queued step from the
 * other direction cannot fire. SwitchToScene turns on endless mode, logs an event and loads the
 * chosen scene through SelectLevelSenceManage.
 */
using UnityEngine;
using System.Collections.Generic;

public class EndlessModeUI : MonoBehaviour
{
    private const int SENCE_COUNT = 4;
    private const float scaleMul = 1.2f;
    private const float bgDur = 0.01f;
    private const float mainDur = 0.24f;
    private const float secMainDur = 0.14f;
    private const float delayTime = 0f;

    public TweenScale myTweenScale;
    public Transform bg;
    private Transform _myTransform;

    private Dictionary<string, int> nameToNum;

    private UIManageSelectLevel uiManage;

    private string[] senceNameArr = { "Sence1Bg", "Sence2Bg", "Sence3Bg", "Sence4Bg" };
    /// <summary>
    /// Matched by position with senceNameArr; both need SENCE_COUNT entries.
    /// </summary>
    private int[] senceNumArr = { 3, 4, 5, 6 };

    void Awake()
    {
        uiManage = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
        _myTransform = transform;
        nameToNum = new Dictionary<string, int>();
        for (int i = 0; i < SENCE_COUNT; i++)
        {
            nameToNum.Add(senceNameArr[i], senceNumArr[i]);
        }
    }

    public void OpenEndlessModeUI()
    {
        uiManage.currentState = UIState.EndlessUI;
        CancelInvoke();
        PlayMainTweenScale();
        // The feature view appears only when ADFree is 0.
        if (GameVar.ADFree == 0)
        {
            Platform.ShowFeatureView();
        }
    }

    public void CloseEndlessModeUI()
    {
        UIManageSelectLevel.stateStack.Pop();
        uiManage.currentState = UIState.SelectLevelUI;
        CancelInvoke();
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur, delayTime);
        myTweenScale.PlayForward();
        Invoke("CloseTweenScale", myTweenScale.duration);
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
    }

    public void SwitchToScene()
    {
        GameVar.inEndlessMode = true;
        GameVar.OpenEndlessMode();

        GameLevelManage.InitialGameLevelInfo();

        // The pressed button's name must be a key of nameToNum, otherwise the dictionary lookup
        // throws KeyNotFoundException.
        string name = UIButton.current.name;
        int senceNum = nameToNum[name];
        // For example, Sence1Bg maps to 3, giving index 1 and event id 1001.
        int index = senceNum - 2;
        Platform.FlurryLogEvent(1000 + index);
        SelectLevelSenceManage.Instance.SceneNum = senceNum;
        SelectLevelSenceManage.Instance.NoEnergySence();
    }

    void SetMainTweenScale(Vector3 from, Vector3 to, float duration = 1, float delay = 0)
    {
        myTweenScale.from = from;
        myTweenScale.to = to;
        myTweenScale.duration = duration;
        myTweenScale.delay = delay;
    }

    void PlayMainTweenScale()
    {
        NGUITools.SetActive(bg.gameObject, true);
        // Grows from zero to 1.2 over 0.24 s; RevMainTweenScale then plays 1.2 back to 1 over 0.14
        // s, so the panel settles at normal size.
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur, delayTime);
        myTweenScale.PlayForward();
        Invoke("RevMainTweenScale", myTweenScale.duration);
    }

    void RevMainTweenScale()
    {
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur, delayTime);
        myTweenScale.PlayReverse();
        SetAnchor();
    }

    void SetAnchor()
    {
        UIWidget myWgt = _myTransform.GetComponent<UIWidget>();
        myWgt.SetAnchor(uiManage.transform);
        myWgt.leftAnchor.absolute = -2;
        myWgt.rightAnchor.absolute = 2;
        myWgt.topAnchor.absolute = 2;
        myWgt.bottomAnchor.absolute = -2;
    }
    void CloseTweenScale()
    {
        // Shrinks from 1.2 to zero over 0.38 s after the close bounce, then CloseBg hides both the
        // background and the panel.
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, 0.38f, delayTime);
        myTweenScale.PlayReverse();
        Invoke("CloseBg", myTweenScale.duration);
    }

    void CloseBg()
    {
        NGUITools.SetActive(bg.gameObject, false);
        NGUITools.SetActive(_myTransform.gameObject, false);
    }
}
