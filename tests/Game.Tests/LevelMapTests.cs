/*
 * Drive the scene 2 level map through its UI. Open stores the unlocked-level count, builds the map
 * with LevelMapScene.Build and steps two frames. Each test then calls Pick or clicks buttons by
 * path, and checks PlayerPrefs, labels, the UIManageSelectLevel state stack and the scene loads
 * recorded in m.loads. Popups that the built map lacks (money shop, quit dialog, daily bonus, gift
 * shop) are assembled by hand with Prefab, Child, Button and Tw before the button that opens them
 * is pressed. Engine.Step and Engine.Run advance frames or seconds so that tweens, timers and
 * loads finish before the asserts.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelMapScene;

public class LevelMapTests : GameTest
{
    /// <summary>
    /// The map under test. Each Open replaces it, and MoneyShop reads it, so MoneyShop only works
    /// after Open.
    /// </summary>
    LevelMap m;

    LevelMap Open(int unlocked = 1)
    {
        // The unlocked count is stored before Build, so the map sees it while it is built; the two
        // steps run the new map's first frames before any assert.
        GameVar.SetUnlockedNum(unlocked);
        m = Build();
        Engine.Step(2);
        return m;
    }

    /// <summary>
    /// Clicks the component's GameObject through UICamera and returns its result, which the tests
    /// assert true wherever a button must react.
    /// </summary>
    static bool Click(Component c) { return UICamera.Click(c.gameObject); }

    [Fact]
    public void PickingALevelShowsItsBriefing()
    {
        // Level 2 gets two stars before the map is built, so its briefing shows the reduced
        // threshold and star view checked below.
        GameVar.SetLevelStarCount(2, 2);
        Open(3);
        m.Pick(2);
        GameMainMissionUIMag b = m.brief;
        Assert.Equal(2, GameVar.CurrentLevelNum);
        // Picking level 2 sets the loader's SceneNum to 4, two above the level number; the Go
        // test's load of scene 3 for level 1 keeps the same offset.
        Assert.Equal(4, m.slsm.SceneNum);
        Assert.True(m.mission.gameObject.activeInHierarchy);
        Assert.Equal(new[] { "90s", "100", "40", "1004", "1005", "1006", "981" },
            new[] { b.timeLimit.text, b.coinLabel.text, b.expLabel.text, b.firstDrop.spriteName, b.secondDrop.spriteName, b.thirdDrop.spriteName, b.thirdScore.text });
        // With two stars only the third threshold label stays visible, and only the third star
        // sprite has fill 1.
        Assert.Equal(new[] { false, false, true }, new[] { b.firstScore, b.secondScore, b.thirdScore }.Select(l => l.gameObject.activeSelf));
        Assert.Equal(new[] { 0f, 0f, 1f }, new[] { b.firstStar, b.secondStar, b.thirdStar }.Select(l => l.fillAmount));
        Assert.Equal(UIState.GameMissionUI, UIManageSelectLevel.stateStack.Peek());
        // The briefing is reused: a level with no star shows all three thresholds and full stars.
        Assert.True(Click(m.Btn("MissionUI/MainMission/CloseBtn")));
        m.Pick(3);
        Assert.Equal(new[] { true, true, true }, new[] { b.firstScore, b.secondScore, b.thirdScore }.Select(l => l.gameObject.activeSelf));
        Assert.Equal(new[] { 1f, 1f, 1f }, new[] { b.firstStar, b.secondStar, b.thirdStar }.Select(l => l.fillAmount));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GoSpendsOneEnergyAndLoadsTheLevelThroughTheLoader()
    {
        // Energy is left at its default; the Go press lowers PlayerEnergy to 14, one below the 15
        // that a refill gives.
        Open();
        m.Pick(1);
        Assert.True(Click(m.Btn("MissionUI/MainMission/GoBtn")));
        Engine.Step(3);
        Assert.Equal(14f, PlayerPrefs.GetFloat("PlayerEnergy"));
        Assert.Equal(1, PlayerPrefs.GetInt("firstEnterLevel1"));
        // EnergyTime holds DateTime ticks as a string and must lie within a minute of now, so
        // spending energy restarts the recovery clock.
        Assert.True(Math.Abs(DateTime.Now.Ticks - long.Parse(PlayerPrefs.GetString("EnergyTime"))) < TimeSpan.TicksPerMinute);
        // The recorded loads are the map scene 2, then scene 0, then scene 3 for level 1; after
        // that the map's SelectLevelSenceManage singleton is gone.
        Assert.Equal(new[] { 2, 0, 3 }, m.loads);
        Assert.Null(SelectLevelSenceManage.Instance);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CloseHidesTheBriefing()
    {
        Open();
        m.Pick(1);
        Assert.True(Click(m.Btn("MissionUI/MainMission/CloseBtn")));
        Engine.Run(0.5f);
        Assert.False(m.mission.gameObject.activeSelf);
        Assert.Equal(UIState.SelectLevelUI, UIManageSelectLevel.stateStack.Peek());
    }

    [Fact]
    public void WithoutEnergyGoOpensTheRefillWhichBuysAFullBarWithGems()
    {
        PlayerPrefs.SetInt("recoverEnergyGuide", 1);
        // Energy 0 with its clock set to now leaves nothing to recover when the map opens.
        GameVar.SetEnergy(0);
        GameVar.SetCurrentTime(DateTime.Now.Ticks);
        GameVar.SetGems(20);
        Open();
        m.Pick(1);
        Assert.True(Click(m.Btn("MissionUI/MainMission/GoBtn")));
        Engine.Step(3);
        // Only scene 2 was loaded: with no energy, Go pushes RecovEnergy instead of starting the
        // level.
        Assert.Equal(new[] { 2 }, m.loads);
        Assert.Equal(UIState.RecovEnergy, UIManageSelectLevel.stateStack.Peek());
        GameObject popup = m.root.transform.Find("RecoverEnergy(Clone)").gameObject;
        Assert.True(Click(popup.transform.Find("BuyBtn")));
        // The buy leaves PlayerGems at 10 and energy at 15, hides the popup, updates the top bar
        // label and pops back to the briefing state.
        Assert.Equal(15f, PlayerPrefs.GetFloat("PlayerEnergy"));
        Assert.Equal(10, PlayerPrefs.GetInt("PlayerGems"));
        Assert.False(popup.activeSelf);
        Assert.Equal("15", m.top.energyCountLabel.text);
        Assert.Equal(UIState.GameMissionUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Empty(Engine.Errors);
    }

    // A bare money shop: what opening it in scene 2 reads (its content belongs to the shop's own jobs).
    void MoneyShop()
    {
        GameObject p = Prefab("MoneyShop");
        var s = p.AddComponent<MoneyShopUIManage>();
        s._myScale = Tw<TweenScale>(p);
        s.giftBtn = Button(p, "Gift", null);
        // Handing the prefab to usl is what lets the map instantiate this shop when a path opens
        // it.
        m.usl.moneyShopPre = p;
    }

    [Fact]
    public void RefillWithTooFewGemsOpensTheMoneyShopInstead()
    {
        PlayerPrefs.SetInt("recoverEnergyGuide", 1);
        GameVar.SetEnergy(0);
        GameVar.SetCurrentTime(DateTime.Now.Ticks);
        Open();
        MoneyShop();
        m.Pick(1);
        Click(m.Btn("MissionUI/MainMission/GoBtn"));
        Engine.Step();
        // A failed buy leaves energy at 0 and gems at 10, and both the current state and the top
        // of the stack become MoneyShopUI.
        Assert.True(Click(m.root.transform.Find("RecoverEnergy(Clone)/BuyBtn")));
        Assert.Equal(0f, GameVar.GetEnergy());
        Assert.Equal(10, GameVar.GetGems());
        Assert.Equal(UIState.MoneyShopUI, m.usl.currentState);
        Assert.Equal(UIState.MoneyShopUI, UIManageSelectLevel.stateStack.Peek());
    }

    [Fact]
    public void EnergyComesBackAfterTwentyMinutes()
    {
        // One whole interval away is added at once, and only the part-interval is left to count.
        GameVar.SetEnergy(13);
        // 2390 s is one 1200 s interval plus 1190 s, so energy goes from 13 to 14 at once and
        // about 10 s remain, shown as 00:09; Run(10) completes the next interval and reaches 15.
        GameVar.SetCurrentTime(DateTime.Now.Ticks - 2390 * TimeSpan.TicksPerSecond);
        Open();
        Assert.Equal(14f, PlayerPrefs.GetFloat("PlayerEnergy"));
        Assert.Equal("14", m.gsl.energyCountLabel.text);
        Assert.InRange(GameVar.EnergyTimeSpan() / TimeSpan.TicksPerSecond, 1190, 1191);
        Assert.Equal("00:09", m.gsl.energyTimeLabel.text);
        Engine.Run(10);
        Assert.Equal(15f, PlayerPrefs.GetFloat("PlayerEnergy"));
        Assert.Equal("15", m.gsl.energyCountLabel.text);
        // At 15 the countdown label is cleared to null and the top bar's full label is enabled.
        Assert.Null(m.gsl.energyTimeLabel.text);
        Assert.True(m.top.energyFullLabel.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UnlockChain_SecondLevelUnlocksMiniGamesAndLockedButtonsShowTheirTip()
    {
        // With two levels unlocked, opening the map shows the unlock popup for the special
        // mini-game, stores gameUnlockFunc 1 and turns on the first light.
        Open(2);
        GameObject popup = m.root.transform.Find("UnlockFunc(Clone)").gameObject;
        Assert.Equal("special", popup.GetComponent<UnlockGameFunc>().funcSprite.spriteName);
        Assert.Equal(1, PlayerPrefs.GetInt("gameUnlockFunc"));
        Assert.True(m.gsl.lights[0].activeSelf);
        // A black defaultColor marks a locked button, so only the special button counts as
        // unlocked.
        Assert.Equal(new[] { false, true, true, true, true },
            new[] { m.gsl.specialBtn, m.gsl.fittingBtn, m.gsl.lotteryBtn, m.gsl.levelBtn, m.gsl.endlessBtn }.Select(b => b.defaultColor.Equals(Color.black)));
        Assert.True(Click(popup.transform.Find("CloseBtn")));
        Assert.False(popup.activeSelf);
        Assert.Equal(UIState.SelectLevelUI, UIManageSelectLevel.stateStack.Peek());
        // A locked button shows the tip instead of loading anything, and the tip hides itself
        // within about two seconds.
        Assert.True(Click(m.gsl.fittingBtn));
        Assert.True(m.usl.tipsUI.activeSelf);
        Assert.Equal("Unlock after mission 2", m.usl.tipsUI.GetComponentInChildren<UILabel>().text);
        Assert.Equal(new[] { 2 }, m.loads);
        Engine.Run(2.1f);
        Assert.False(m.usl.tipsUI.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BackAndEscapeReturnToTheMainMenu()
    {
        Open();
        Assert.True(Click(m.Btn("SelectLevelUIWidget/Back")));
        Engine.Step(3);
        Assert.Equal(new[] { 2, 0, 1 }, m.loads);
        Assert.Empty(UIManageSelectLevel.stateStack);
        GameVar.SetCoins(100); // the unloaded map's bar and energy label no longer listen
        GameVar.SetEnergy(5);
        Assert.Equal("1500", m.top.moneyLabel.text);
        Assert.Equal("15", m.gsl.energyCountLabel.text);
        // A fresh map is built, so m.loads starts over and Escape must again record 2, 0, 1.
        Open();
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step(3);
        Assert.Equal(new[] { 2, 0, 1 }, m.loads);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void QuitDialogConfirmQuitsTheGame()
    {
        Open();
        // The quit dialog is built by hand: Set fills its private tween field, and the yes and no
        // buttons are wired to ConfirmBtn and BackBtn.
        GameObject q = Child(m.root, "QuitGame");
        q.SetActive(false);
        var d = q.AddComponent<QuitGameUI>();
        Set(d, "myTweenScale", Tw<TweenScale>(q));
        d.bg = Child(q, "Bg").transform;
        d.yesBtn = Button(q, "Yes", d.ConfirmBtn).transform;
        d.noBtn = Button(q, "No", d.BackBtn).transform;
        d.moreGameBtn = Child(q, "More").transform;
        d.exitLabel = Child(q, "Label").transform;
        m.usl._quitGameUI = q;
        UIButton quit = Button(m.bottom, "Quit", m.gsl.QuitGame);
        Assert.True(Click(quit));
        Engine.Run(0.5f);
        Assert.True(q.activeSelf);
        Assert.Equal(UIState.GameQuitUI, UIManageSelectLevel.stateStack.Peek());
        // Opening the dialog moves the yes button to y -320.
        Assert.Equal(-320f, d.yesBtn.localPosition.y);
        Assert.True(Click(d.noBtn));
        Engine.Run(1f);
        Assert.False(q.activeSelf);
        Assert.Equal(UIState.SelectLevelUI, UIManageSelectLevel.stateStack.Peek());
        // Reopened, Escape closes it (and stays on the map).
        Assert.True(Click(quit));
        // Escape closes the reopened dialog without loading any scene, so m.loads stays at the
        // single map load.
        MainMenuTests.Escape();
        Engine.Run(1f);
        Assert.False(q.activeSelf);
        Assert.Equal(UIState.SelectLevelUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Equal(new[] { 2 }, m.loads);
        Assert.True(Click(quit));
        Assert.True(Click(d.yesBtn));
        // Yes ends with a quit request to Application rather than a scene load.
        Assert.True(Application.QuitRequested);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DailyBonusGiftShopAndTopMoneyShop()
    {
        Open();
        GameObject dl = Child(m.root, "DailyLand");
        dl.SetActive(false);
        var daily = dl.AddComponent<DailyLandUIManage>();
        GameObject main = Child(dl, "Main");
        // Seven day buttons, each with the Bg label, Coin/Circle and LabelBg label the daily
        // manager fills, and each wired to GetCoinBtn.
        for (int i = 1; i <= 7; i++)
        {
            GameObject day = Button(main, "Day" + i, daily.GetCoinBtn).gameObject;
            Add<UILabel>(Child(day, "Bg"), "Label");
            Child(Child(day, "Coin"), "Circle");
            Add<UILabel>(Child(day, "LabelBg"), "Label");
        }
        Set(daily, "mainUI", main.transform);
        Set(daily, "myTweenScale", Tw<TweenScale>(main));
        Set(daily, "bg", Child(dl, "Bg").transform);
        daily.descLabel = Add<UILabel>(dl, "Desc");
        m.usl._dailyLandUI = dl;
        Assert.True(Click(Button(m.bottom, "Daily", m.gsl.SwitchToDailyLandUI)));
        Engine.Run(0.5f);
        Assert.True(dl.activeSelf);
        Assert.Equal(UIState.DailyBonus, m.usl.currentState);
        Assert.Equal("Daily Bonus", daily.descLabel.text);
        // Only labels whose parent is Bg are read, which gives each day's amount in child order.
        Assert.Equal("1500 2500 3000 3500 4000 5000 20", string.Join(" ", main.GetComponentsInChildren<UILabel>().Where(l => l.transform.parent.name == "Bg").Select(l => l.text)));
        // After opening, every day button is disabled.
        Assert.All(main.GetComponentsInChildren<UIButton>(), b => Assert.False(b.enabled));
        Assert.Equal(UIState.DailyBonus, UIManageSelectLevel.stateStack.Peek());
        MainMenuTests.Escape();
        Engine.Run(1f);
        Assert.False(dl.activeSelf);
        Assert.Equal(UIState.SelectLevelUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Equal(new[] { 2 }, m.loads);

        GameObject gift = Child(m.root, "GiftShopping");
        var gs = gift.AddComponent<GiftShoppingUIManage>();
        var tw = Tw<TweenPosition>(gift);
        // The gift shop starts at y -600. Opening tweens it to the origin and slides the map
        // widget to gsl.myPos.to, and Close reverses both within about a second.
        tw.from = new Vector3(0, -600, 0);
        Set(gs, "tweenPos", tw);
        gs.uiManage = m.usl;
        m.usl._giftShopping = gift;
        Assert.True(Click(Button(m.bottom, "Gift", m.gsl.SwitchToGiftShopping)));
        Engine.Run(1.1f);
        Assert.Equal(Vector3.zero, gift.transform.localPosition);
        Assert.Equal(m.gsl.myPos.to, m.widget.transform.localPosition);
        Assert.True(Click(Button(gift, "Close", m.usl.CloseGiftShop)));
        Engine.Run(1.1f);
        Assert.Equal(tw.from, gift.transform.localPosition);
        Assert.Equal(Vector3.zero, m.widget.transform.localPosition);
        Assert.Equal(UIState.SelectLevelUI, m.usl.currentState);

        MoneyShop();
        // The top bar's shop button opens the money shop directly, setting both the current state
        // and the top of the stack.
        Assert.True(Click(Button(m.top.gameObject, "Shop", m.top.OpenMoneyShopUI)));
        Assert.Equal(UIState.MoneyShopUI, m.usl.currentState);
        Assert.Equal(UIState.MoneyShopUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Empty(Engine.Errors);
    }
}
