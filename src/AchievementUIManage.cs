/*
 * Builds and animates an achievement list panel. Start instantiates eighteen item prefabs into an
 * NGUI grid. Each open plays a scale-up tween, then a reverse tween; that step repaints every row
 * from GameVar.achvStateArr and re-anchors the panel. A row's state (1 finished, 2 claimed,
 * anything else unfinished) controls its claim button, flag and label. The claim handler recovers
 * the index from the row's name, grants gems from ReadConfigTable.AchvInfoDict[index + 1] and
 * repaints that row only. Closing pops the shared stateStack, runs two timed tween steps and then
 * deactivates the panel.
 */
using UnityEngine;

public class AchievementUIManage : MonoBehaviour 
{
    /// <summary>
    /// Number of rows created; each row is named with its zero-based index so int.Parse can turn
    /// the name back into the achievement index.
    /// </summary>
    const int ITEM_NUM = 18;
    const int TO_ACHVINFO_ID = 1;
    /// <summary>
    /// Overshoot factor: opening scales 0 up to 1.2, then the reverse step settles 1.2 back to 1,
    /// giving a bounce.
    /// </summary>
    const float scaleMul = 1.2f;
    const float bgDur = 0.01f;
    const float mainDur = 0.24f;
    const float secMainDur = 0.14f;
    const float delayTime = 0;


    public UIGrid myGrid;
    public UISprite backBtn;
    public TweenPosition tweenPos;
    UIManageSelectLevel uiManage;
    public UIScrollView scrollView;

    public Transform bg;

    public TweenScale myTweenScale;
    Transform myTrans;

    GameObject achvItemPrefab;

    Vector4 botAnchor = new Vector4(23f, 115f, 11f, 89f);

	void Awake () 
    {
        myTrans = transform;
        // The prefab must exist at this Resources path, since InitialUI instantiates it once per
        // row.
        achvItemPrefab = Resources.Load("UIPrefab/AchvItem", typeof(GameObject)) as GameObject;
        // Requires a GameObject named "UI Root" carrying UIManageSelectLevel; it is used for
        // anchoring, the screen stack and the gem effect.
        uiManage = GameObject.Find("UI Root").GetComponent<UIManageSelectLevel>();
	}

    void Start()
    {
        InitialUI();
    }

    void InitialUI()
    {
        scrollView.transform.localPosition = Vector3.one;
        //初始化row0   
        GameObject item;       
        for (int i = 0; i < ITEM_NUM; i++)
        {
            item = Instantiate(achvItemPrefab) as GameObject;
            // Pads single digits, e.g. 7 becomes "07", so names run "00" to "17" and parse back to
            // 0 to 17.
            if (i < 10)
            {
                item.name = "0" + i;
            }
            else
            {
                item.name = i.ToString();
            }                       
            myGrid.AddChild(item.transform);
        }
        // Forces every row to unit scale after it has been parented into the grid.
        for (int i = 0; i < myGrid.transform.childCount; i++)
        {
            myGrid.GetChild(i).localScale = Vector3.one;
        }
    }

    void UpdateUI()
    {
        // Repaints rows in child order, using the child position as the achievement index; with
        // eighteen rows j % 20 equals j, so rows must stay in creation order.
        for (int i = myGrid.transform.childCount, j = 0; j < i; j++)
        {
            int index = int.Parse(myGrid.GetChild(j).name);
            SetItemState(myGrid.GetChild(j).transform, j % 20);
        }
        // Asks the grid to lay its children out again on its next update.
        myGrid.repositionNow = true;
    }

    /// <summary>
    /// Single-row repaint used after a claim; the child position doubles as the achievement index.
    /// </summary>
    void UpdateUI(int index)
    {
        Transform item = myGrid.GetChild(index);
        SetItemState(item, index);
    }

    void SetItemState(Transform item, int index)
    {
        Color c;
        // Any state value other than 1 or 2 stays UNFINISH.
        AchState state = AchState.UNFINISH;

        //获取成就状态并为状态变量赋值       
        if (GameVar.achvStateArr[index] == 1)
        {
            state = AchState.FINISHED;
        }
        else if(GameVar.achvStateArr[index] == 2)
        {
            state = AchState.GOT;
        }

        UILabel labelText = item.FindChild("Describe").GetComponent<UILabel>();
        // The config dictionary is keyed from 1, so row 0 reads entry 1.
        labelText.text = ReadConfigTable.AchvInfoDict[index + 1].name;

        UILabel label = item.FindChild("GemBg/Label").GetComponent<UILabel>();
        label.text = "x" + ReadConfigTable.AchvInfoDict[index + 1].reward;

        UIButton btn = item.FindChild("GotBtn").GetComponent<UIButton>();
        Transform flag = btn.transform.FindChild("finishFlag");
        Transform gotLabel = btn.transform.FindChild("GotLabel");
        // Claimed rows tint every sprite black and show only the got label.
        if (state == AchState.GOT)
        {
            c = Color.black;
            UISprite[] spriteAll = item.transform.GetComponentsInChildren<UISprite>();
            for (int i = 0; i < spriteAll.Length; i++)
            {
                spriteAll[i].color = c;
            }

            btn.onClick.Clear();
            btn.gameObject.active = false;
            flag.gameObject.active = false;
            gotLabel.gameObject.active = true;
        }
        else if (state == AchState.FINISHED)
        {
            btn.gameObject.active = true;
            // Clearing before adding keeps repeated repaints from stacking several GotBtn
            // delegates, which would grant the reward once per stacked delegate on a single click.
            btn.onClick.Clear();
            btn.onClick.Add(new EventDelegate(GotBtn));
            flag.gameObject.active = true;
            gotLabel.gameObject.active = false;
        }
        else if (state == AchState.UNFINISH)
        {
            btn.gameObject.active = false;
            flag.gameObject.active = false;
            gotLabel.gameObject.active = false;
        }       
    }

    public void SetUIAnchor()
    {
        uiManage.SetUIAnchor(backBtn.gameObject, transform, botAnchor);
    }

    #region 界面的显示和隐藏

    /// <summary>
    /// CancelInvoke drops any pending close callbacks, so a quick reopen is not hidden by a stale
    /// CloseBg.
    /// </summary>
    public void OpenAchievementUI()
    {
        CancelInvoke();
        PlayMainTweenScale();
        if (GameVar.ADFree == 0)
        {
            Platform.ShowFeatureView();
        }
    }

    public void CloseAchievementUI()
    {
        UIManageSelectLevel.stateStack.Pop();
        CancelInvoke();
        // The close runs in three steps: 1 grows to 1.2 over 0.14s, CloseTweenScale then shrinks
        // 1.2 to 0 over 0.38s, and CloseBg deactivates the panel. Invoke reads the duration after
        // it has been set, so it waits 0.14s.
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur);
        myTweenScale.PlayForward();
        Invoke("CloseTweenScale", myTweenScale.duration);
        uiManage._selectLevelUI.GetComponent<GameSelectLevelUIMag>().BottomContainerMove(false);
        SoundManage.Instance.PlaySingle(AudioClipEnum.Btn);
    }

    /// <summary>
    /// 设置主干动画
    /// </summary>
    /// <param name="from"></param>
    /// <param name="to"></param>
    /// <param name="duration"></param>
    /// <param name="delay"></param>
    void SetMainTweenScale(Vector3 from, Vector3 to, float duration = 1, float delay = 0)
    {
        // Only configures the tween; the callers follow it with PlayForward or PlayReverse and
        // schedule the next step from the new duration.
        myTweenScale.from = from;
        myTweenScale.to = to;
        myTweenScale.duration = duration;
        myTweenScale.delay = delay;

    }

    /// <summary>
    /// 播放正向大小变化的动画
    /// </summary>
    void PlayMainTweenScale()
    {
        NGUITools.SetActive(bg.gameObject, true);
        // Scales 0 to 1.2 over 0.24s; RevMainTweenScale is invoked when that finishes.
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, mainDur, delayTime);
        myTweenScale.PlayForward();

        Invoke("RevMainTweenScale", myTweenScale.duration);

        // Resets row scales on every open.
        for (int i = 0; i < myGrid.transform.childCount; i++)
        {
            myGrid.GetChild(i).localScale = Vector3.one;
        }
    }

    /// <summary>
    /// 播放反向大小变化的动画
    /// </summary>
    void RevMainTweenScale()
    {
        // Playing 1→1.2 in reverse settles the panel from 1.2 to 1 over 0.14s. Rows are repainted
        // here, so each open reflects the current GameVar state.
        SetMainTweenScale(Vector3.one, Vector3.one * scaleMul, secMainDur, delayTime);
        myTweenScale.PlayReverse();
        //更新UI
        UpdateUI();
        // Once the settle tween ends, Refresh marks the scroll panel dirty so it redraws at the
        // final scale.
        Invoke("Refresh", myTweenScale.duration);
        SetAnchor();
    }

    void SetAnchor()
    {
        UIWidget widget = myTrans.GetComponent<UIWidget>();
        widget.SetAnchor(uiManage.transform);
        // The offsets push each edge 2 units outward beyond uiManage's edges: left and bottom by
        // -2, right and top by +2.
        widget.leftAnchor.absolute = -2;
        widget.rightAnchor.absolute = 2;
        widget.topAnchor.absolute = 2;
        widget.bottomAnchor.absolute = -2;
    }

    void Refresh()
    {
        scrollView.panel.SetDirty();
        scrollView.panel.Refresh();
    }

    /// <summary>
    /// 设置反向大小变化的动画
    /// </summary>
    void CloseTweenScale()
    {
        // Reversing 0→1.2 shrinks the panel from 1.2 to nothing over 0.38s before CloseBg runs.
        SetMainTweenScale(Vector3.zero, Vector3.one * scaleMul, 0.38f, delayTime);
        myTweenScale.PlayReverse();
        Invoke("CloseBg", myTweenScale.duration);
    }

    /// <summary>
    /// 关闭背景
    /// </summary>
    void CloseBg()
    {
        NGUITools.SetActive(myTrans.gameObject, false);
    }

    #endregion

    /// <summary>
    /// 领取事件
    /// </summary>
    public void GotBtn()
    {
        // UIButton.current is the clicked button; its parent is the row, whose name holds the
        // index.
        Transform myTarn = UIButton.current.transform;
        int index = int.Parse(myTarn.parent.name) % 20; //第二行不显示

        // Worked case: row "03" gives index 3, reads reward from entry 4, and logs event 2201 + 3
        // = 2204.
        int gems = ReadConfigTable.AchvInfoDict[index + 1].reward;
     
        //获取奖励    
        GameVar.SetGems(gems);
        // The row is repainted from the updated state straight after, and the gem effect plays at
        // the button's position.
        GameVar.GotAchvReward(index);
        UpdateUI(index);
        uiManage.coinGemsEffect.GetGemsEffect(myTarn.position);

        //钻石用ID打点         
        Platform.FlurryLogEvent(2201 + index);
    }
}
