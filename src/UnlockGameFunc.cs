/*
 * Shows a popup for an unlocked feature. OpenUnlockGameFunc sets the sprite, plays a sound and
 * moves the UI state to FunUnlock, and CloseUnlockGameFunc reverses the state and hides the
 * object. Scenes after SelectLevel set UIManageScene's state directly. Other scenes use a shared
 * static stack plus previousState, so Open and Close are expected to be called in pairs within the
 * same scene.
 */
using UnityEngine;

public class UnlockGameFunc : MonoBehaviour
{
    public UISprite funcSprite;
    public AudioClip clip;
    private UIManageSelectLevel uiManage;
    public UIManageScene uiManageScene;
    private Transform myTrans;
    private GameObject uiRoot;

    void Awake()
    {
        myTrans = transform;
        uiManage = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
        uiRoot = GameObject.Find("UI Root");
    }
    /// <summary>
    /// 开启该界面
    /// </summary>
    /// <param name="spriteName">特权名称</param>
    public void OpenUnlockGameFunc(string spriteName)
    {
        // A scene index above SelectLevel means a gameplay scene. UIManageScene is looked up on
        // first use rather than in Awake.
        if (Application.loadedLevel > (int)SCENEID.SelectLevel)
        {
            if (uiManageScene == null)
            {
                uiManageScene = GameObject.Find("UI Root").GetComponent<UIManageScene>();
            }
            uiManageScene.currentState = UIState.FunUnlock;
        }
        else
        {
            // Saves the current state so that Close can restore it.
            UIManageSelectLevel.stateStack.Push(UIState.FunUnlock);
            uiManage.previousState = uiManage.currentState;
            uiManage.currentState = UIState.FunUnlock;
        }
        funcSprite.spriteName = spriteName;
        SoundManage.Instance.PlaySingle(clip);
    }
    /// <summary>
    /// 关闭该界面
    /// </summary>
    public void CloseUnlockGameFunc()
    {
        if (Application.loadedLevel > (int)SCENEID.SelectLevel)
        {
            if (uiManageScene == null)
            {
                uiManageScene = GameObject.Find("UI Root").GetComponent<UIManageScene>();
            }
            uiManageScene.currentState = UIState.GameRunUI;
        }
        else
        {
            // Pops the entry that Open pushed and restores previousState, which covers only one
            // level.
            UIManageSelectLevel.stateStack.Pop();
            uiManage.currentState = uiManage.previousState;
        }
        gameObject.SetActiveRecursively(false); 
    }

    /// <summary>
    /// Anchors the widget to the UI root with 2 pixels of extra margin on every side, activates it
    /// and recalculates the anchors.
    /// </summary>
    void SetAnchor()
    {
        UIWidget widget = myTrans.GetComponent<UIWidget>();
        widget.SetAnchor(uiRoot.transform);
        widget.leftAnchor.absolute = -2;
        widget.rightAnchor.absolute = 2;
        widget.topAnchor.absolute = 2;
        widget.bottomAnchor.absolute = -2;
        widget.gameObject.SetActiveRecursively(true);
        widget.ResetAnchors();
    }
}
