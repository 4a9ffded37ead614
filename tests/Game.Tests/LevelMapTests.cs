using System.Linq;
using UnityEngine;
using Xunit;

public class LevelMapTests : GameTest
{
    static GameObject Icon(LevelMap m, int n)
    {
        return m.widget.GetComponentsInChildren<SelectLevelItem>().First(i => i.transform.Find("LevelNum").GetComponent<UILabel>().text == n.ToString()).gameObject;
    }

    [Fact]
    public void PickingALevelShowsItsBriefing()
    {
        GameVar.SetUnlockedNum(3);
        GameVar.SetLevelStarCount(2, 2);
        LevelMap m = LevelMapScene.Build();
        Engine.Step(2);
        Assert.True(UICamera.Click(Icon(m, 2)));
        Engine.Run(1);
        GameMainMissionUIMag b = m.brief;
        Assert.Equal(2, GameVar.CurrentLevelNum);
        Assert.Equal(4, m.slsm.SceneNum);
        Assert.True(m.mission.gameObject.activeInHierarchy);
        Assert.Equal(new[] { "90s", "100", "40", "1004", "1005", "1006" }, new[] { b.timeLimit.text, b.coinLabel.text, b.expLabel.text, b.firstDrop.spriteName, b.secondDrop.spriteName, b.thirdDrop.spriteName });
        Assert.Equal(new[] { false, false, true }, new[] { b.firstScore, b.secondScore, b.thirdScore }.Select(l => l.gameObject.activeSelf));
        Assert.Equal("981", b.thirdScore.text);
        Assert.Equal(UIState.GameMissionUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Empty(Engine.Errors);
    }
}
