/*
 * Sets up a completed level's button: it wires the click to the mission UI, reads the level number
 * from the LevelNum label and fills one star sprite for each whole star.
 */
using UnityEngine;

/// <summary>
/// 已经通关的关卡选择
/// </summary>
public class PassLevelItem: SelectLevelItem
{
    void Start()
    {
        SetButtonEvent();
        // int.Parse throws if the label text is not a plain integer.
        int levelNum = int.Parse(myTrans.FindChild("LevelNum").GetComponent<UILabel>().text);
        float starCount = GameVar.GetLevelStarCount(levelNum);

        SetStar(starCount);
    }

    /// <summary>
    /// Stars are filled by threshold and never cleared; for example, 2.5 fills Left and Middle but
    /// not Right.
    /// </summary>
    public override void SetStar(float num)
    {
        Transform trans = myTrans.FindChild("StarManage");
        if (num >= 1)
        {
            trans.FindChild("Left").GetComponent<UISprite>().fillAmount = 1;
        }

        if (num >= 2)
        {
            trans.FindChild("Middle").GetComponent<UISprite>().fillAmount = 1;
        }

        if (num >= 3)
        {
            trans.FindChild("Right").GetComponent<UISprite>().fillAmount = 1;
        }
    }

    public override void SetButtonEvent()
    {
        myTrans.GetComponent<UIButton>().onClick.Add(new EventDelegate(GameSelectLevelUIMag.Instance.SwitchToMissionUI));
    }
}
