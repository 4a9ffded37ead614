/*
 * Exercise scene 2's reward panels on a fully unlocked map. Open stores seven unlocked levels and
 * functions, builds the map, adds the achievement and task panels through RewardPanels and steps
 * two frames. Each test seeds values through GameVar before Open, clicks panel buttons by
 * transform path, runs the engine until spins, tweens and task roll-overs finish, then checks
 * stored values, labels and the state stack. Prize asserts read ReadConfigTable, so they follow
 * whatever prize set the table holds. The last test calls the lottery reader directly and restores
 * the static tables it replaces.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static LevelMapScene;

// Scene 2's rewards: lottery, level milestones, achievements, daily tasks.
public class RewardTests : GameTest
{
    /// <summary>
    /// The map under test, replaced by each Open.
    /// </summary>
    LevelMap m;

    void Open()
    {
        GameVar.SetUnlockedNum(7); // every map feature unlocked, no unlock popup
        GameVar.SetUnlockFunc(7);
        m = Build();
        // The reward panels are added before the first steps, so they start together with the map.
        RewardPanels.Add(m);
        Engine.Step(2);
    }

    /// <summary>
    /// With a path, the click goes to that descendant of c; otherwise it goes to c itself.
    /// </summary>
    static bool Click(Component c, string path = null) { return UICamera.Click((path == null ? c.transform : c.transform.Find(path)).gameObject); }
    static string Label(Component c, string path) { return c.transform.Find(path).GetComponent<UILabel>().text; }
    /// <summary>
    /// Returns the first scene object of type T; the panels are looked up this way after they open.
    /// </summary>
    static T Find<T>() where T : Component { return (T)Object.FindObjectOfType(typeof(T)); }
    /// <summary>
    /// The reward popup's name label, which lottery, milestone and task rewards all write, as these
    /// tests use it.
    /// </summary>
    string Popup() { return m.usl.winLotteryUI.weaponNameLabel.text; }

    LotteryUIManage Lottery()
    {
        // Opening goes through the map's lottery button, and one step lets LotteryUIManage set its
        // Instance.
        Assert.True(Click(m.gsl.lotteryBtn));
        Engine.Step();
        return LotteryUIManage.Instance;
    }

    [Fact]
    public void TheLotteryShowsTheFreeSpinAndTheLuckAndCloses()
    {
        GameVar.SetFreeLotteryCount(1);
        GameVar.SetLuckyValue(10);
        Open();
        LotteryUIManage l = Lottery();
        Assert.True(l.freeObj.activeSelf);
        Assert.False(l.priceObj.activeSelf);
        // The slider shows luck out of 50: luck 10 gives 0.2, and luck 1 after a spin gives 0.02.
        Assert.Equal(0.2f, l.luckySlider.value);
        LotteryInfo first = ReadConfigTable.LotteryInfoDict.Values.First(); // a coin slot shows count x coins
        // The first config entry is a coin prize; its slot label shows the item count times its
        // CoinInfo amount.
        Assert.Equal((first.itemNumber * ReadConfigTable.CoinInfoDict[first.itemid].number).ToString(), Label(l, "Slots/1x/Num"));
        Assert.Equal(UIState.LotteryUI, UIManageSelectLevel.stateStack.Peek());
        Assert.True(Click(l, "CloseBtn"));
        Engine.Run(1);
        Assert.False(l.gameObject.activeSelf);
        Assert.Equal(UIState.SelectLevelUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Equal(UIState.SelectLevelUI, m.usl.currentState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFreeSpinRaisesLuckAndPaysThePrizeTheHighlightStopsOn()
    {
        GameVar.SetFreeLotteryCount(1);
        Open();
        LotteryUIManage l = Lottery();
        Random.seed = 2; // the roll lands on a prop slot
        Assert.True(Click(l, "StartBtn"));
        Assert.Equal(0, PlayerPrefs.GetInt("FreeLotteryCount"));
        Assert.True(l.priceObj.activeSelf);
        // A free spin uses up the free count, shows the price instead, and adds 1 to luck.
        Assert.Equal(1f, PlayerPrefs.GetFloat("PlayerLucky"));
        Assert.Equal(0.02f, l.luckySlider.value);
        Engine.Run(10);
        Transform slots = l.weaponSpriteWidget.transform;
        // Exactly one of the 14 slot children sits under the highlight, and its index selects the
        // won entry in the table's order.
        int slot = Enumerable.Range(0, 14).Single(i => slots.GetChild(i).position == l.holeSprite.transform.position);
        LotteryInfo won = ReadConfigTable.LotteryInfoDict.Values.ElementAt(slot);
        // Prop ids lie in 1001-1999; the won count is stored under the prop's name, and the popup
        // reads "name * count".
        Assert.InRange(won.itemid, 1001, 1999);
        Assert.Equal(won.itemNumber, PlayerPrefs.GetInt(PropVar.GetPropName(won.itemid)));
        Assert.Equal(PropVar.GetPropName(won.itemid) + " * " + won.itemNumber, Popup());
        Assert.Equal(UIState.LotteryReward, UIManageSelectLevel.stateStack.Peek());
        Assert.Equal(1, PlayerPrefs.GetInt("lotteryCount"));
        // A free spin leaves DailyLottery at 0; the paid spin in the next test sets it to 1.
        Assert.Equal(0, PlayerPrefs.GetInt("DailyLottery"));
        Assert.False(LotteryUIManage.inLottery);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void APaidSpinAtFullLuckGivesTheBigPrizeAndEmptiesTheLuck()
    {
        GameVar.SetFreeLotteryCount(0);
        // Luck 49 is one short of the slider's 50.
        GameVar.SetLuckyValue(49);
        int gems = GameVar.GetGems();
        Open();
        LotteryUIManage l = Lottery();
        Assert.False(l.freeObj.activeSelf);
        Assert.True(Click(l, "StartBtn"));
        // A paid spin costs 5 gems.
        Assert.Equal(gems - 5, PlayerPrefs.GetInt("PlayerGems"));
        Assert.Equal(1, PlayerPrefs.GetInt("DailyLottery"));
        Engine.Run(10);
        int weapon = ReadConfigTable.LotteryInfoDict[ReadConfigTable.PrizeKey].itemid;
        string name = WeaponVar.GetWeaponName(weapon);
        // The highlight stops on slot BigRewardNum, the PrizeKey entry. The weapon id is stored
        // under the weapon's name, and both luck and the slider's alpha drop to 0.
        Assert.Equal(l.weaponSpriteWidget.transform.GetChild(ReadConfigTable.BigRewardNum - 1).position, l.holeSprite.transform.position);
        Assert.Equal(weapon, PlayerPrefs.GetInt(name));
        Assert.Equal(name + " * 1", Popup());
        Assert.Equal(0f, PlayerPrefs.GetFloat("PlayerLucky"));
        Assert.Equal(0f, l.luckySlider.alpha);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithoutFiveGemsTheSpinOpensTheMoneyShop()
    {
        GameVar.SetFreeLotteryCount(0);
        // SetGems adds to the count: passing 3 minus the current gems leaves exactly 3, as the
        // assert after the failed spin shows.
        GameVar.SetGems(3 - GameVar.GetGems());
        Open();
        GameObject shop = Prefab("MoneyShop");
        var s = shop.AddComponent<MoneyShopUIManage>();
        s._myScale = Tw<TweenScale>(shop);
        s.giftBtn = Button(shop, "Gift", null);
        m.usl.moneyShopPre = shop;
        LotteryUIManage l = Lottery();
        Assert.True(Click(l, "StartBtn")); // (the bare shop is not stepped: its content belongs to the shop's jobs)
        // The refused spin spends no gems, adds no luck, counts no spin and does not leave the
        // lottery marked as running.
        Assert.Equal(3, GameVar.GetGems());
        Assert.Equal(0f, GameVar.GetLuckyValue());
        Assert.Equal(0, PlayerPrefs.GetInt("lotteryCount"));
        Assert.Equal(UIState.MoneyShopUI, m.usl.currentState);
        Assert.False(LotteryUIManage.inLottery);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheRewardPopupsMenuButtonLeavesTheLottery()
    {
        GameVar.SetFreeLotteryCount(1);
        GameVar.SetLuckyValue(49);
        int weapon = ReadConfigTable.LotteryInfoDict[ReadConfigTable.PrizeKey].itemid;
        WeaponVar.SetLevelUnlockWeapon(weapon); // owned already: the big prize pays its coin price
        int coins = GameVar.GetCoins();
        Open();
        LotteryUIManage l = Lottery();
        Click(l, "StartBtn");
        Engine.Run(10);
        int price = ReadConfigTable.WeaponInfoDict[weapon].price;
        // The owned weapon is paid as its coin price, and the popup says "coins * price".
        Assert.Equal(coins + price, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal("coins * " + price, Popup());
        // MenuBtn on the reward popup also closes the lottery and returns the stack to
        // SelectLevelUI.
        Assert.True(Click(m.usl.winLotteryUI, "MenuBtn"));
        Engine.Run(1);
        Assert.False(l.gameObject.activeSelf);
        Assert.Equal(UIState.SelectLevelUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AReachedMilestonePaysOnceAndATakenOneNothing()
    {
        GameVar.playerLevels = 20; // milestones 1-4 reached
        GameVar.SetLevelRewardFlag(0); // the first was taken before
        int gems = GameVar.GetGems(), coins = GameVar.GetCoins();
        Open();
        Assert.True(Click(m.gsl.levelBtn));
        Engine.Run(1);
        Transform grid = Find<LevelRewardUIManage>()._myGrid.transform;
        // Grid rows are named by index, so "03" is the fourth milestone; it pays 10 gems and no
        // coins.
        Transform fourth = grid.Find("03");
        Assert.Equal("10", Label(fourth, "coinLabel")); // every fourth milestone pays gems
        // Row 41 is beyond level 20. Its click is taken but pays nothing, since gems rise only by
        // the fourth row's 10.
        Assert.True(Click(grid, "41/Btn"));
        Assert.True(Click(fourth, "Btn"));
        Engine.Run(2);
        Assert.Equal(gems + 10, PlayerPrefs.GetInt("PlayerGems"));
        Assert.Equal(coins, GameVar.GetCoins());
        // LevelRewards3 marks the fourth milestone as taken. The row is renamed "22", loses its
        // button, and the top bar shows the new gem count.
        Assert.Equal(1, PlayerPrefs.GetInt("LevelRewards3"));
        Assert.Equal("22", fourth.name);
        Assert.Null(fourth.Find("Btn"));
        Assert.Equal((gems + 10).ToString(), m.top.gemLabel.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFinishedAchievementPaysItsGemsAndIsMarkedTaken()
    {
        GameVar.FinishAchv(5);
        // Finishing achievement 5 puts it in row "05", whose reward is read from AchvInfoDict
        // under key 6.
        int gems = GameVar.GetGems(), reward = ReadConfigTable.AchvInfoDict[6].reward;
        Open();
        Assert.True(Click(RewardPanels.achvBtn));
        Engine.Run(1);
        Transform grid = Find<AchievementUIManage>().myGrid.transform;
        Assert.False(Click(grid, "00/GotBtn")); // not finished: nothing to claim
        Assert.Equal("x" + reward, Label(grid, "05/GemBg/Label"));
        Assert.True(Click(grid, "05/GotBtn"));
        Assert.Equal(gems + reward, PlayerPrefs.GetInt("PlayerGems"));
        // achvState5 becomes 2 once the reward is taken, and the claim button hides.
        Assert.Equal(2, PlayerPrefs.GetInt("achvState5"));
        Assert.False(grid.Find("05/GotBtn").gameObject.activeSelf);
        Engine.Run(2);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SkippedTasksGiveStarsNewMissionsAndTheRewardAtTheStarTarget()
    {
        GameVar.SetFshMis(0);
        GameVar.SetFshMis(1); // two missions done: 2 stars
        int coins = GameVar.GetCoins();
        Open();
        Assert.True(Click(RewardPanels.taskBtn));
        Engine.Run(0.5f);
        TaskUI t = Find<TaskUI>();
        // The first row's skip button is hidden because its mission is done; the third row's skip
        // costs 100 coins, and the star target shows 500.
        Assert.Equal(new[] { "1", "2", "3" }, t.taskItems.Select(i => i.name));
        Assert.False(t.taskItems[0].Find("BtnBg/Btn").gameObject.activeSelf);
        Assert.Equal("100", Label(t.taskItems[2], "BtnBg/Btn/Label"));
        Assert.Equal("x500", Label(t, "MainContent/LevelUnlock/rewardNum"));

        Assert.True(Click(t.taskItems[2], "BtnBg/Btn")); // third star: the three missions roll over, paying nothing
        Assert.Equal(coins - 100, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("finishMissionCount2"));
        // The third star sprite turns white as soon as the skip is paid.
        Assert.Equal(Color.white, t.stars[2].color);
        Engine.Run(0.5f);
        Assert.Equal(new[] { "4", "5", "6" }, t.taskItems.Select(i => i.name));
        Assert.Equal(coins - 100, GameVar.GetCoins());
        Assert.Equal(1, GameVar.GetMultiScr());

        Assert.True(Click(t.taskItems[0], "BtnBg/Btn")); // fourth star: the level's target pays its 500 once
        Engine.Run(1);
        // Coins: two skips at -100 each plus the 500 target gives +300. multiScore rises to 2, the
        // star count restarts at 0, and the next target shows 1000.
        Assert.Equal(coins + 300, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(2, PlayerPrefs.GetInt("multiScore"));
        Assert.Equal(0, PlayerPrefs.GetInt("missionStarCount"));
        Assert.Equal(new[] { 5, 6, 7 }, Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("currMission" + i)));
        Assert.Equal("x1000", Label(t, "MainContent/LevelUnlock/rewardNum"));
        Assert.Equal("500", Popup());
        Assert.Equal(UIState.TaskReward, m.usl.currentState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheLastUnfinishedTaskStaysShownUntilItIsDone()
    {
        // Every mission below 75 except 72 and 73 is finished, two stars are held, and the shown
        // missions are 73, 74 and 75.
        for (int i = 0; i < 75; i++) if (i != 72 && i != 73) GameVar.SetFshMis(i);
        GameVar.SetMisStarNum(2);
        for (int i = 0; i < 3; i++) GameVar.SetCurrMission(i, 73 + i);
        Open();
        Assert.True(Click(RewardPanels.taskBtn));
        Engine.Run(0.5f);
        TaskUI t = Find<TaskUI>();
        Assert.True(Click(t.taskItems[1], "BtnBg/Btn")); // third star: the roll-over finds mission 73 left
        Engine.Run(0.5f);
        Assert.Equal(0, PlayerPrefs.GetInt("finishAllTask"));
        // finishAllTask stays 0, the rows keep their names, and the first row's skip button is
        // still live.
        Assert.Equal(new[] { "73", "74", "75" }, t.taskItems.Select(i => i.name));
        Assert.True(t.taskItems[0].Find("BtnBg/Btn").gameObject.activeInHierarchy);
        Assert.True(Click(t.taskItems[0], "BtnBg/Btn")); // the last one done: the finished view
        Engine.Run(0.5f);
        // Finishing the last open mission sets finishAllTask to 1 and shows finishBg.
        Assert.Equal(1, PlayerPrefs.GetInt("finishAllTask"));
        Assert.True(t.finishBg.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // The lottery reader's daily rule: on a new calendar day a new prize set (not yesterday's, and kept for the
    // rest of the day), a free spin, luck 0 and full mini-game plays; the same day or a clock set back keep them.
    [Theory]
    [InlineData(-1, true)]
    [InlineData(0, false)]
    [InlineData(1, false)]
    public void LotteryReaderResetsTheDailyValuesOnlyOnANewDay(int days, bool reset)
    {
        System.DateTime d = System.DateTime.Now.AddDays(days);
        // previousLogIn is written as year:month:day:hour:minute:second shifted by days: -1 is
        // yesterday, 0 is today, and 1 is a clock set back.
        PlayerPrefs.SetString("previousLogIn", d.Year + ":" + d.Month + ":" + d.Day + ":" + d.Hour + ":" + d.Minute + ":" + d.Second);
        GlobalVar.SetPreviousPrize(2);
        GameVar.SetFreeLotteryCount(0);
        GameVar.SetLuckyValue(30);
        GameVar.SetSgameRemains(0, -3);
        // The lottery table and its two indexes are saved here and restored in finally, so later
        // tests keep the loaded prize set.
        Dictionary<int, LotteryInfo> kept = ReadConfigTable.LotteryInfoDict;
        int big = ReadConfigTable.BigRewardNum, key = ReadConfigTable.PrizeKey;
        try
        {
            ReadConfigTable.LotteryInfoDict = new Dictionary<int, LotteryInfo>();
            ReadConfigTable.ReadLotteryInfo();
            // Entries are keyed from 1 in sets of 14, so the set index is (first key - 1) / 14;
            // keys 29-42 give set 2.
            int set = (ReadConfigTable.LotteryInfoDict.Keys.First() - 1) / 14;
            Assert.Equal(14, ReadConfigTable.LotteryInfoDict.Count);
            // A reset must pick a set other than the stored 2, and without a reset set 2 is kept.
            Assert.Equal(reset, set != 2);
            Assert.Equal(set, PlayerPrefs.GetInt("previousPrize"));
            Assert.Equal(reset ? 1 : 0, PlayerPrefs.GetInt("FreeLotteryCount"));
            Assert.Equal(reset ? 0f : 30f, PlayerPrefs.GetFloat("PlayerLucky"));
            // Archery plays are refilled to 3 on a reset, and otherwise stay at the 0 seeded
            // above.
            Assert.Equal(reset ? 3 : 0, PlayerPrefs.GetInt("smallGameArcheryremains"));
            // A reset stores today as the last log-in; otherwise the stored date is kept.
            Assert.Equal(reset ? System.DateTime.Today : d.Date, GlobalVar.GetPreviousLogInTime().Date);
        }
        finally
        {
            ReadConfigTable.LotteryInfoDict = kept;
            ReadConfigTable.BigRewardNum = big;
            ReadConfigTable.PrizeKey = key;
        }
    }
}
