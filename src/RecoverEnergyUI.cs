/*
 * Runs a dialog that spends gems to restore energy. Awake picks the UI manager by scene index:
 * UIManageSelectLevel for index 2 or lower, UIManageScene otherwise. Every later branch relies on
 * that same split, since only the chosen field is assigned. Opening anchors the widget a frame
 * later, and closing hides the background and the dialog at once, with no tween. In scene 2, open
 * and close push and pop the shared state stack, so each open must be matched by one close.
 */
using UnityEngine;
using System.Collections;

public class RecoverEnergyUI : MonoBehaviour {
    #region Field
    //game to increase energy's gems
    const int RECOVER_PRICE = 20;
    //scale multiplicater
    const float scaleMul = 1.2f;
    //bg scale duration
    const float bgDur = 0.01f;
    //main dialog open scale and tween duration
    const float mainDur = 0.24f;
    //main dialog close scale and tween duration
    const float secMainDur = 0.14f;
    //main dialog open and close delay time
    const float delayTime = 0.0f;
    //dialog bg
    public Transform bg;

    Transform _myTransform;

    UIManageSelectLevel uiManage;
    UIManageScene uiScene;
    public TweenScale myTweenScale;
    #endregion

    #region MonoBehaviour
    void Awake() {
        _myTransform = transform;
        if (Application.loadedLevel<=2)
        {
            uiManage = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
        }
        else
        {
            uiScene = GameObject.Find("UI Root").GetComponent<UIManageScene>();
        }
    }
    #endregion

    #region LogicMethod
    public void OpenRecoverEnergyUI() {
        if (Application.loadedLevel == 2) {
            UIManageSelectLevel.stateStack.Push(UIState.RecovEnergy);
        }
        StartCoroutine(SetAnchor());
    }
    IEnumerator SetAnchor() {
        // Waits one frame before anchoring, then stretches the widget 2 units past each edge of
        // the manager root.
        yield return null;
        UIWidget myWgt = _myTransform.GetComponent<UIWidget>();
        if (Application.loadedLevel <= 2)
        {
            myWgt.SetAnchor(uiManage.transform);
        }
        else
        {
            myWgt.SetAnchor(uiScene.transform);
        }
        myWgt.leftAnchor.absolute = -2;
        myWgt.rightAnchor.absolute = 2;
        myWgt.topAnchor.absolute = 2;
        myWgt.bottomAnchor.absolute = -2;
    }

    /// <summary>
    /// close recover energy dialog
    /// </summary>
    public void CloseRecoverEnergyUI() {
        if (Application.loadedLevel == 2) {
            UIManageSelectLevel.stateStack.Pop();
        }
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
        CloseBg();

    }
    /// <summary>
    /// press the recover button to recover player's energy,decrease 20 gems
    /// </summary>
    public void RecoverPlayerEnergy() {
        // SetGems is passed minus 20 and its boolean result decides the branch; on success
        // SetEnergy is called with 15, the dialog closes and PayForPower runs.
        if (GameVar.SetGems(-RECOVER_PRICE)) {
            GameVar.SetEnergy(15);
            CloseRecoverEnergyUI();
            GameVar.PayForPower();
        }
        else {
            // When gems fall short, only scenes above index 2 open the money shop; in lower scenes
            // the button does nothing.
            if (Application.loadedLevel > 2)
            {
                uiScene.OpenMoneyShopUI();
            }
        }

    }
    #endregion

    #region New RecoverUI TweenScale Interface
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
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur, delayTime);
        myTweenScale.PlayReverse();
        SetAnchor();
    }
    void CloseTweenScale() {
        // From zero and played in reverse, the dialog shrinks from 1.2 to nothing over 0.38 s, and
        // CloseBg runs once that time has passed.
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, 0.38f, delayTime);
        myTweenScale.PlayReverse();
        Invoke("CloseBg", myTweenScale.duration);
    }
    void CloseBg() {
        NGUITools.SetActive(bg.gameObject, false);
        NGUITools.SetActive(_myTransform.gameObject, false);
    }
    #endregion
}
