/*
 * Builds the level map's reward panel prefabs and their entry buttons in code, so tests can open
 * them. Add takes a built LevelMap and fills the select-level manager's coin/gem effect and its
 * lotteryPre, levelRewardPre, achvPre and taskPre fields. Each panel starts from Panel and gets
 * its manager component, wired to child widgets, tweens and buttons. The achievement row is
 * registered in Resources, and the two new entry buttons are kept in static fields. Add needs the
 * map's gsl, usl and bottom to exist already.
 */
using UnityEngine;
using static LevelMapScene;

// Scene 2's reward panels as their prefabs hold them (lottery wheel, level milestones, achievements, daily tasks),
// the buttons that open them and the coin/gem fly effect they play.
public static class RewardPanels
{
    /// <summary>
    /// Set by Add so tests can click the achievement and task entries. They keep the last map's
    /// buttons until Add runs again.
    /// </summary>
    public static UIButton achvBtn, taskBtn;

    public static void Add(LevelMap m)
    {
        UIManageSelectLevel u = m.usl;
        Child(m.gsl.lotteryBtn.gameObject, "New"); // the badge the map hides once the panel is seen
        Child(m.gsl.levelBtn.gameObject, "New");
        // Each entry button calls the map's switch method directly when clicked.
        achvBtn = Button(m.bottom, "Achievement", m.gsl.SwitchToAchievementUI);
        taskBtn = Button(m.bottom, "Task", m.gsl.SwitchToTaskUI);

        CoinGemsEffect ce = u.coinGemsEffect;
        // The effect's own object gets a UIPanel and the CoinPos and GemPos anchors it reads.
        ce.coinGemsEffect = ce.gameObject.AddComponent<UIPanel>();
        ce.coinPos = Child(ce.gameObject, "CoinPos").transform;
        ce.gemPos = Child(ce.gameObject, "GemPos").transform;
        ce.coin = Fly("CoinFly");
        ce.gem = Fly("GemFly");

        // Lottery: 14 slots "1x".."14x" (icon "award" and a count label), the moving highlight, luck bar, free/price marks.
        GameObject lo = Panel("Lottery");
        var l = lo.AddComponent<LotteryUIManage>();
        l.myTweenScale = Tw<TweenScale>(lo);
        l.bg = Child(lo, "Bg").transform;
        l.holeSprite = Add<UISprite>(lo, "Hole");
        l.weaponSpriteWidget = Add<UIWidget>(lo, "Slots");
        // Slots "1x" to "14x" are children of Slots, 50 units apart along x (50 to 700). Each has
        // an "award" sprite and a "Num" label.
        for (int i = 1; i <= 14; i++)
        {
            GameObject s = Child(l.weaponSpriteWidget.gameObject, i + "x");
            s.transform.localPosition = new Vector3(50 * i, 0, 0);
            Add<UISprite>(s, "award");
            Add<UILabel>(s, "Num");
        }
        l.luckySlider = Add<UISlider>(lo, "Luck");
        l.luckySlider.foregroundWidget = Add<UISprite>(l.luckySlider.gameObject, "Bar");
        l.priceObj = Child(lo, "Price");
        l.freeObj = Child(lo, "Free");
        l.infoBtn = Child(lo, "Info");
        // Start and Close call the lottery manager's methods directly.
        Button(lo, "StartBtn", l.StartLottery);
        Button(lo, "CloseBtn", l.SwitchToSelectLevelUI);
        u.lotteryPre = lo;

        // Level milestones: the entry prefab copied into the grid at the marker's place.
        GameObject e = Prefab("LevelReward2");
        e.AddComponent<UISprite>();
        Add<UISprite>(e, "Got");
        // No click handler is attached to the entry's button here.
        Button(e, "Btn", null);
        Add<UILabel>(e, "LevelLabel");
        Add<UILabel>(e, "coinLabel");
        Add<UISprite>(e, "coin");
        GameObject lr = Panel("LevelReward");
        var r = lr.AddComponent<LevelRewardUIManage>();
        r.myTweenScale = Tw<TweenScale>(lr);
        r._myTweenPos = Tw<TweenPosition>(lr);
        r.bg = Child(lr, "Bg").transform;
        GameObject sv = Child(lr, "Scroll View");
        r._myScrollView = sv.AddComponent<UIScrollView>();
        r._myGrid = Add<UIGrid>(sv, "Grid");
        // The Flag sprite sits inside the grid, and its transform is handed to the manager as a
        // position marker.
        r.spritePosFlag = Add<UISprite>(r._myGrid.gameObject, "Flag").transform;
        r.levelReward2 = e;
        r.scrollBar = Add<UIScrollBar>(lr, "ScrollBar");
        r.backBtn = Button(lr, "BackBtn", r.BackBtn).gameObject;
        u.levelRewardPre = lr;

        // Achievements: rows come from Resources "UIPrefab/AchvItem".
        GameObject it = Prefab("AchvItem");
        Add<UILabel>(it, "Describe");
        Add<UILabel>(Child(it, "GemBg"), "Label");
        GameObject got = Button(it, "GotBtn", null).gameObject;
        Child(got, "finishFlag");
        Child(got, "GotLabel");
        Resources.Register("UIPrefab/AchvItem", it);
        GameObject ap = Panel("Achievement");
        var a = ap.AddComponent<AchievementUIManage>();
        a.myTweenScale = Tw<TweenScale>(ap);
        a.tweenPos = Tw<TweenPosition>(ap);
        a.bg = Child(ap, "Bg").transform;
        GameObject asv = Child(ap, "Scroll View");
        // This scroll view gets its own UIPanel, unlike the level reward one.
        asv.AddComponent<UIPanel>();
        a.scrollView = asv.AddComponent<UIScrollView>();
        a.myGrid = Add<UIGrid>(asv, "Grid");
        a.backBtn = Button(ap, "BackBtn", a.CloseAchievementUI).GetComponent<UISprite>();
        u.achvPre = ap;

        // Daily tasks: three items (skip button with its price, done mark, description), stars, multiplier and reward.
        GameObject tp = Panel("Task");
        var t = tp.AddComponent<TaskUI>();
        t.myTweenScale = Tw<TweenScale>(tp);
        t.bg = Child(tp, "Bg").transform;
        t.multiScore = Add<UILabel>(tp, "Multi");
        t.stars = new UISprite[4];
        // Fixed sizes: four stars, three task items, each with a priced button, a Complete mark
        // and a description, and five scale tweens.
        for (int i = 0; i < 4; i++) t.stars[i] = Add<UISprite>(tp, "Star" + i);
        t.taskItems = new Transform[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject ti = Child(tp, "Item" + i), bb = Child(ti, "BtnBg");
            Add<UILabel>(Button(bb, "Btn", null).gameObject, "Label");
            Child(bb, "Complete");
            Add<UILabel>(ti, "DescLabel");
            t.taskItems[i] = ti.transform;
        }
        t.tweens = new TweenScale[5];
        for (int i = 0; i < 5; i++) t.tweens[i] = Tw<TweenScale>(Child(tp, "Tween" + i));
        // New AudioClip objects fill the click and gain sound fields.
        t.btnClip = new AudioClip();
        t.gainClip = new AudioClip();
        t.finishBg = Add<UISprite>(tp, "FinishAll");
        GameObject lu = Child(Child(tp, "MainContent"), "LevelUnlock");
        t.levelReward = lu.AddComponent<UISprite>();
        Add<UISprite>(lu, "Reward");
        Add<UILabel>(lu, "rewardNum");
        Button(tp, "CloseBtn", t.CloseTaskUI);
        u.taskPre = tp;
    }

    /// <summary>
    /// Every panel root is a Prefab carrying a UIWidget, ready for the manager component its caller
    /// adds.
    /// </summary>
    static GameObject Panel(string name)
    {
        GameObject p = Prefab(name);
        p.AddComponent<UIWidget>();
        return p;
    }

    /// <summary>
    /// A flying coin or gem: a sprite moved by CoinGemMove. Its transform fills the effect's coin
    /// or gem field.
    /// </summary>
    static Transform Fly(string name)
    {
        GameObject f = Prefab(name);
        f.AddComponent<UISprite>();
        f.AddComponent<CoinGemMove>();
        return f.transform;
    }
}
