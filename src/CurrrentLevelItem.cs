/*
 * Subclass of SelectLevelItem whose button switches the level-select UI to the mission UI when
 * clicked; the handler is added once in Start.
 */
using UnityEngine;

public class CurrrentLevelItem : SelectLevelItem
{
    void Start()
    {
        SetButtonEvent();
    }

    //重写设置按钮回调方法
    public override void  SetButtonEvent()
    {
        EventDelegate.Add(myTrans.GetComponent<UIButton>().onClick, GameSelectLevelUIMag.Instance.SwitchToMissionUI);
    }
}
