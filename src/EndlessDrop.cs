/*
 * Shows the drop popup over the scene UI. OpenDrops saves the current UI state as previous,
 * switches to the Drops state, plays a clip, shows the background and anchors the widget to the UI
 * root one frame later. CloseDrops either opens the win screen or, in endless mode, restores the
 * saved state, then hides the popup. The tween helpers set the shared TweenScale before playing
 * it.
 */
using UnityEngine;
using System.Collections;

public class EndlessDrop : MonoBehaviour
{
    private const float scaleMul = 1.2f;
    private const float bgDur = 0.01f;
    private const float mainDur = 0.2f;
    private const float secMainDur = 0.1f;
    private const float delayTime = 0f;

    public GameObject bg;
    public TweenScale myTweenScale;

    private Transform myTransform;
    public UISprite drops;
    public AudioClip clip;
    private GameObject uiRoot;
    private UIManageScene uiManage;

    void Awake()
    {
        myTransform = transform;
        uiRoot = GameObject.Find("UI Root");
        uiManage = uiRoot.GetComponent<UIManageScene>();
    }
    public void OpenDrops()
    {
        uiManage.previousState = uiManage.currentState;
        uiManage.currentState = UIState.Drops;
        SoundManage.Instance.PlaySingle(clip);
        NGUITools.SetActive(bg.gameObject, true);
        StartCoroutine(SetAnchor());
    }

    public void CloseDrops()
    {
        if (!GameVar.inEndlessMode)
        {
            uiManage.OpenGameWin();
        }
        else
        {
            uiManage.currentState = uiManage.previousState;
        }

        NGUITools.SetActive(myTransform.gameObject, false);
    }

    public void SetDrops(string spriteName)
    {
        drops.spriteName = spriteName;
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
        SetMainTweenScale(Vector3.one * 0.5f, Vector3.one * scaleMul, mainDur, 0);
        myTweenScale.PlayForward();
        Invoke("RevMainTweenScale", myTweenScale.duration);
    }

    void RevMainTweenScale()
    {
        StartCoroutine(SetAnchor());
    }
    IEnumerator SetAnchor()
    {
        // The anchor is applied one frame after opening.
        yield return null;
        UIWidget myWgt = myTransform.GetComponent<UIWidget>();
        myWgt.SetAnchor(uiRoot.transform);
        // These offsets push each edge 2 units outside the UI root, so the popup is slightly
        // larger than the screen area on every side.
        myWgt.leftAnchor.absolute = -2;
        myWgt.rightAnchor.absolute = 2;
        myWgt.topAnchor.absolute = 2;
        myWgt.bottomAnchor.absolute = -2;
    }
    void CloseTweenScale()
    {
        // Reverse play runs from 1.2 scale down to 0.5 over 0.3 s, and CloseBg hides the whole
        // popup when that time is up.
        SetMainTweenScale(Vector3.one * 0.5f, Vector3.one * scaleMul, 0.3f, 0);
        myTweenScale.PlayReverse();
        Invoke("CloseBg", myTweenScale.duration);
    }

    void CloseBg()
    {
        NGUITools.SetActive(myTransform.gameObject, false);
    }
}
