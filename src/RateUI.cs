/*
 * Drives a rating dialog on an NGUI scale tween. Opening records the scene UI state, pops the
 * dialog in with an overshoot and stretches it over the UI root. Closing restores that state,
 * fires the static close callback, and plays a grow-then-shrink before hiding the object. Each
 * step chains to the next through Invoke with the tween's duration, so CancelInvoke at the start
 * of open and close drops any step still pending.
 */
using UnityEngine;

public class RateUI : MonoBehaviour {
    #region Field
    //scale multiplicater
    const float scaleMul = 1.2f;
    //bg scale duration
    const float bgDur = 0.01f;
    //main dialog open scale and tween duration
    const float mainDur = 0.2f;
    //main dialog close scale and tween duration
    const float secMainDur = 0.1f;
    //main dialog open and close delay time
    const float delayTime = 0.0f;
    //cache trans
    Transform myTrans;
    UIManageScene uiManage;
    
    public TweenScale myTweenScale;
    //dialog bg
    public Transform bg;

    //call back
    public static OnCloseRate onCloseRate;
    public delegate void OnCloseRate();
    #endregion

    #region Monobehaviour
    void Awake() {
        myTrans = transform;
        uiManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
    }
    #endregion


    #region New TweenScale Interface
    public void OpenRateUI() {
        uiManage.previousState = uiManage.currentState;
        uiManage.currentState = UIState.RateUI;
        // Without this, a close started moments earlier could still run its delayed
        // shrink-and-hide after the dialog reopens.
        CancelInvoke();
        PlayMainTweenScale();
    }
    /// <summary>
    /// Close the RateUI,call back delegate
    /// </summary>
    public void CloseRateUI() {
        uiManage.currentState = uiManage.previousState;
        CancelInvoke();
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur, delayTime);
        myTweenScale.PlayForward();
        Invoke("CloseTweenScale", myTweenScale.duration);
        // The callback fires now, not when the 0.1 s grow and 0.3 s shrink finish about 0.4 s
        // later.
        if (onCloseRate != null) {
            onCloseRate();
        }
    }
    public void Rateing() {
        Platform.Rating();
        CloseRateUI();
    }

    void SetMainTweenScale(Vector3 from, Vector3 to, float duration = 1, float delay = 0) {
        myTweenScale.from = from;
        myTweenScale.to = to;
        myTweenScale.duration = duration;
        myTweenScale.delay = delay;
    }
    void PlayMainTweenScale() {
        NGUITools.SetActive(bg.gameObject, true);
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur, delayTime);
        myTweenScale.PlayForward();
        Invoke("RevMainTweenScale", myTweenScale.duration);
    }
    void RevMainTweenScale() {
        // Reverse play runs from 1.2 back to 1 over 0.1 s, giving the overshoot after the 0 to 1.2
        // opening.
        SetMainTweenScale(Vector3.one , Vector3.one * scaleMul, secMainDur, delayTime);
        myTweenScale.PlayReverse();
        SetAnchor();
    }
    /// <summary>
    /// set position when showing window
    /// </summary>
    void SetAnchor() {
        //set messageNotice position at top when show it 
        UIWidget tmpWidget = GetComponent<UIWidget>();
        tmpWidget.SetAnchor(uiManage.transform);
        // Negative left and bottom with positive right and top push every edge 2 units past the UI
        // root.
        tmpWidget.leftAnchor.absolute = -2;
        tmpWidget.rightAnchor.absolute = 2;
        tmpWidget.topAnchor.absolute = 2;
        tmpWidget.bottomAnchor.absolute = -2;
    }
    void CloseTweenScale() {
        // Starts from 0.5 (one times 1.0 over 2), so the reverse play shrinks from 1.2 down to
        // half size over 0.3 s before CloseBg hides the object.
        SetMainTweenScale(Vector3.one * 1.0f / 2, Vector3.one * scaleMul, 0.3f, delayTime);
        myTweenScale.PlayReverse();
        Invoke("CloseBg", myTweenScale.duration);
    }
    void CloseBg() {
        NGUITools.SetActive(myTrans.gameObject, false);
    }
    #endregion

}
