/*
 * Drives the weapon screens through taps and drags on a freshly built level map with
 * WeaponShopPanels added, then checks PlayerPrefs, the UI state stack and the panels' labels. Open
 * builds the map, adds the panels, gives the scene a money shop prefab, steps once and optionally
 * taps the shop button; OpenCombine opens through the combine button instead. Shown, Icon, Info
 * and Bar read the visible shop items, the details panel and the four saved bar slots. Every test
 * ends by asserting that Engine.Errors is empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Scene 2's weapon shop, weapon details, weapon bar and combine screen, driven by taps as a player does.
public class WeaponShopTests : GameTest
{
    /// <summary>
    /// Set by Open; CombineAWeaponFromItsParts reads m.usl from it.
    /// </summary>
    LevelMap m;

    void Open(bool shop = true)
    {
        m = LevelMapScene.Build();
        WeaponShopPanels.Add(m);
        // Gives the scene a money shop prefab, so tests that run short of coins or gems can see
        // the money shop open.
        m.usl.moneyShopPre = MainMenuTests.ShopPrefab("MoneyShopUI/Center/ShopBg/");
        // One step lets the scene's objects start before the first tap.
        Engine.Step();
        if (shop) Tap(WeaponShopPanels.shopBtn.gameObject);
    }

    /// <summary>
    /// The click must be handled or the test fails right there; the second of engine time lets
    /// tweens and popups finish before anything is checked.
    /// </summary>
    static void Tap(GameObject go) { Assert.True(UICamera.Click(go)); Engine.Run(1f); }
    static void Tap(string path) { Tap(GameObject.Find(path)); }

    static Transform Grid(string path) { return GameObject.Find(path).transform; }

    static List<WeaponShopItem> Shown()
    {
        var items = new List<WeaponShopItem>();
        // Inactive children are skipped, so items hidden by a tab switch don't count as shown.
        foreach (Transform t in Grid("WeaponShopAndBg(Clone)/WeaponShopUI/Scroll View/Grid"))
            if (t.gameObject.activeSelf) items.Add(t.GetComponent<WeaponShopItem>());
        return items;
    }

    /// <summary>
    /// First throws when the name isn't on the current tab, so a missing weapon fails the test
    /// here.
    /// </summary>
    static GameObject Icon(string name) { return Shown().First(i => i.name.text == name).weaponSprite.gameObject; }

    /// <summary>
    /// Looked up afresh on each use; a test that keeps the returned component can still check it
    /// after the panel closes.
    /// </summary>
    static WeaponInfoUI Info { get { return GameObject.Find("UI Root/WeaponInfo(Clone)").GetComponent<WeaponInfoUI>(); } }

    static List<string> Bar()
    {
        // "-" marks a slot with no saved string; e.g. a first run reads {"17", "-", "-", "-"}.
        return Enumerable.Range(0, 4).Select(i => PlayerPrefs.GetString("weaponStoreSprite" + i, "-")).ToList();
    }

    [Fact]
    public void ShopListsEachTabsWeaponsAndCloses()
    {
        Open();
        Assert.Equal(UIState.WeaponShopUI, UIManageSelectLevel.stateStack.Peek());
        // The expected lists leave out these four weapon IDs, which the shop does not list under
        // their tabs.
        var hidden = new[] { 2023, 2024, 2035, 2054 };
        for (int tab = 1; tab <= 4; tab++)
        {
            Tap("WeaponShopAndBg(Clone)/WeaponShopUI/Tabs/Tab" + tab + "/Btn");
            var want = ReadConfigTable.WeaponInfoDict.Where(p => p.Value.type == tab && !hidden.Contains(p.Key)).Select(p => p.Value.name);
            // Both sides are sorted by name, so the grid's order doesn't matter, but a missing or
            // extra item still fails.
            Assert.Equal(want.OrderBy(n => n), Shown().Select(i => i.name.text).OrderBy(n => n));
        }
        // Owned weapons show no price; combine-only ones say "Combine" instead of a price.
        Tap("WeaponShopAndBg(Clone)/WeaponShopUI/Tabs/Tab2/Btn");
        // Green Black Gun is owned from the first run, so its item shows no price.
        Assert.False(Shown().First(i => i.name.text == "Green Black Gun").price.gameObject.activeSelf);
        WeaponShopItem bulldog = Shown().First(i => i.name.text == "Bulldog");
        Assert.False(bulldog.price.gameObject.activeSelf);
        Assert.Equal("Combine", bulldog.transform.Find("Label").GetComponent<UILabel>().text);
        Assert.True(Shown().First(i => i.name.text == "Bow").price.gameObject.activeSelf);

        Tap("WeaponShopAndBg(Clone)/WeaponShopUI/CloseBtn");
        Assert.Null(GameObject.Find("WeaponShopAndBg(Clone)"));
        Assert.Equal(UIState.SelectLevelUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TappingAWeaponShowsItsDetails()
    {
        Open();
        // A combine-only weapon first: the reused panel hides its price, and must show it again next.
        Tap("WeaponShopAndBg(Clone)/WeaponShopUI/Tabs/Tab2/Btn");
        // Bulldog goes first so that Hammer's check below proves the reused panel shows the coin
        // label again.
        Tap(Icon("Bulldog"));
        Assert.Equal("COMBINE", Info.descLabel.text);
        Assert.False(Info.coinLabel.gameObject.activeSelf);
        Tap("UI Root/WeaponInfo(Clone)/CloseBtn");
        Tap("WeaponShopAndBg(Clone)/WeaponShopUI/Tabs/Tab1/Btn");
        Tap(Icon("Hammer"));
        WeaponInfoUI info = Info;
        Assert.True(info.coinLabel.gameObject.activeSelf);
        Assert.True(info.priceSprite.gameObject.activeSelf);
        Assert.Equal(UIState.WeaponInfoUI, UIManageSelectLevel.stateStack.Peek());
        // Hammer unowned: attack 10, range 1, price 300 coins, and the button reads BUY.
        Assert.Equal(new[] { "Hammer", "10", "1", "x300", "BUY" },
            new[] { info.weaponNameLabel.text, info.attackLabel.text, info.rangeLabel.text, info.coinLabel.text, info.descLabel.text });
        Assert.False(info.weaponLevelLabel.gameObject.activeSelf);
        Assert.False(info.equipBtn.gameObject.activeSelf);
        Tap("UI Root/WeaponInfo(Clone)/CloseBtn");
        Assert.False(info.gameObject.activeSelf);
        Assert.Equal(UIState.WeaponShopUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuyThenUpgradeToLevel4_CoinsThenGemsForTheLast()
    {
        Open();
        Tap(Icon("Hammer"));
        Tap("UI Root/WeaponInfo(Clone)/Btn");
        // Buying costs 300: 1500 − 300 = 1200.
        Assert.Equal(1200, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Hammer"));
        Assert.False(Icon("Hammer").transform.parent.GetComponent<WeaponShopItem>().price.gameObject.activeSelf);
        Assert.Equal(new[] { "Lv.1", "10 -> 15", "x200", "Level UP" },
            new[] { Info.weaponLevelLabel.text, Info.attackLabel.text, Info.coinLabel.text, Info.descLabel.text });
        Tap("UI Root/WeaponInfo(Clone)/Btn");
        Tap("UI Root/WeaponInfo(Clone)/Btn");
        // The two upgrades cost 200 and then 400 coins: 1200 − 200 − 400 = 600. Level 3 to 4 is
        // priced in gems instead, 10 of them, with the gem sprite.
        Assert.Equal(600, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(new[] { "Lv.3", "x10", "ui_img_zuanshi" }, new[] { Info.weaponLevelLabel.text, Info.coinLabel.text, Info.priceSprite.spriteName });
        Tap("UI Root/WeaponInfo(Clone)/Btn");
        // All 10 starting gems are spent on the last level.
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerGems"));
        Assert.Equal(4, PlayerPrefs.GetInt("Hammerlevel"));
        Assert.Equal("Lv.4", Info.weaponLevelLabel.text);
        // At level 4 the buy/upgrade button is hidden.
        Assert.False(Info.btn.gameObject.activeSelf);
        // The next weapon in the reused panel can be bought again.
        Tap("UI Root/WeaponInfo(Clone)/CloseBtn");
        Tap(Icon("Chopper"));
        // Chopper is unowned, so the same panel shows its button again.
        Assert.True(Info.btn.gameObject.activeInHierarchy);
        Assert.Equal("BUY", Info.descLabel.text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TooFewCoinsBuysNothingAndOpensTheMoneyShop()
    {
        // SetCoins adds its argument: 1500 − 1300 leaves 200, below Hammer's price of 300.
        GameVar.SetCoins(-1300);
        Open();
        Tap(Icon("Hammer"));
        Tap("UI Root/WeaponInfo(Clone)/Btn");
        Assert.Equal(200, GameVar.GetCoins());
        Assert.False(WeaponVar.WeaponIsUnlock(2003));
        Assert.Equal(UIState.MoneyShopUI, UIManageSelectLevel.stateStack.Peek());
        Assert.True(GameObject.Find("MoneyShop(Clone)").activeInHierarchy);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EquipAndDragOwnedWeaponsToTheBar_LockedOnesDoNotMove()
    {
        Open();
        // Only slot 0 is filled at the start.
        Assert.Equal(new[] { "17", "-", "-", "-" }, Bar());
        WeaponVar.SetUnlockWeapon(2003);
        Tap(Icon("Hammer"));
        Tap("UI Root/WeaponInfo(Clone)/EquipBtn");
        // Equipping Hammer (2003) fills the first empty slot, 1.
        Assert.Equal(new[] { "17", "3(Clone)", "-", "-" }, Bar());
        Transform bar = Grid("WeaponShopAndBg(Clone)/WeaponShopUI/WeaponBar/Grid");
        Assert.Equal("weaponBar", bar.Find("3(Clone)").tag);

        // Chopper is still locked here, so dropping it on Init3 must leave the bar unchanged.
        UICamera.Drag(Icon("Chopper"), Vector2.zero, bar.Find("Init3").gameObject);
        Engine.Step();
        Assert.Equal(new[] { "17", "3(Clone)", "-", "-" }, Bar());
        // Unlocks Chopper (2008); the next drag, made with a downward offset, replaces Init3.
        WeaponVar.SetUnlockWeapon(2008);
        UICamera.Drag(Icon("Chopper"), new Vector2(0, -100), bar.Find("Init3").gameObject);
        Engine.Step();
        Assert.Contains("8(Clone)", Bar());
        // The dropped icon takes Init3's place, so the grid still has four children.
        Assert.Null(bar.Find("Init3"));
        Assert.Equal(4, bar.childCount);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuyTheWeaponRecommendedAfterAWin()
    {
        // These settings, with nextLevel, make the scene open the recommendation popup on its own;
        // Open(false) leaves the shop closed so that popup is all that shows.
        GameVar.SetUnlockedNum(5);
        GameVar.SetUnlockFunc(7);
        GameVar.nextLevel = true;
        Open(false);
        Engine.Run(1f);
        var rec = GameObject.Find("UI Root/WeaponRecom(Clone)");
        Assert.Equal("Bow", rec.GetComponent<WeaponRecommend>().weaponName.text);
        Assert.Equal("300", rec.GetComponent<WeaponRecommend>().priceLabel.text);
        // Too few coins: the money shop opens once, and one Back closes it.
        GameVar.SetCoins(-1300);
        Tap("UI Root/WeaponRecom(Clone)/BuyBtn");
        Assert.Single(UIManageSelectLevel.stateStack, s => s == UIState.MoneyShopUI);
        MainMenuTests.Escape();
        Assert.DoesNotContain(UIState.MoneyShopUI, UIManageSelectLevel.stateStack);
        // Back to 1500, so the second buy goes through: 1500 − 300 = 1200.
        GameVar.SetCoins(1300);
        Tap("UI Root/WeaponRecom(Clone)/BuyBtn");
        Assert.Equal(1200, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("Bow"));
        Assert.False(rec.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    const string Rows = "Combin(Clone)/CombinUI/Scroll View/Grid";

    /// <summary>
    /// Reads part `part` of row `row`; the label is "have/need", with the have count in NGUI colour
    /// tags, red (D31B1B) when short and white when enough.
    /// </summary>
    static string Have(int row, int part) { return Grid(Rows + "/" + row).GetChild(part).Find("Label").GetComponent<UILabel>().text; }

    void OpenCombine()
    {
        Open(false);
        Tap(WeaponShopPanels.combinBtn.gameObject);
    }

    [Fact]
    public void CombineScreenListsTheRecipesWithHaveAndNeed()
    {
        // One of prop 1004 is enough for row 1's first part, which shows white 1/1.
        PropVar.SetPropNum(1004, 1);
        OpenCombine();
        Assert.Equal(UIState.CombinUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Equal(17, Grid(Rows).childCount);
        // Row 0 needs 1, 2 and 3 of its three parts, and none are owned.
        Assert.Equal(new[] { "[D31B1B]0[-]/1", "[D31B1B]0[-]/2", "[D31B1B]0[-]/3" }, new[] { Have(0, 0), Have(0, 1), Have(0, 2) });
        Assert.Equal("[FFFFFF]1[-]/1", Have(1, 0));
        Tap("Combin(Clone)/Bottom/BackBtn");
        Assert.Null(GameObject.Find("Combin(Clone)/CombinUI"));
        Assert.Equal(UIState.SelectLevelUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BuyMissingPartsWithGems_TooFewGemsOpensTheShop()
    {
        OpenCombine();
        // Tapping row 0's second part prices the missing two at 10 gems; OK spends them and sets
        // "Part 2" to the 2 needed.
        Tap(Grid(Rows + "/0").GetChild(1).gameObject);
        Assert.Equal("10", GameObject.Find("GemsPriceUI/Price").GetComponent<UILabel>().text);
        Tap("GemsPriceUI/OkBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerGems"));
        Assert.Equal(2, PlayerPrefs.GetInt("Part 2"));
        Assert.Equal("[FFFFFF]2[-]/2", Have(0, 1));
        Assert.Equal(UIState.CombinUI, UIManageSelectLevel.stateStack.Peek());

        // No gems are left for the third part, so nothing is bought and the money shop opens
        // instead.
        Tap(Grid(Rows + "/0").GetChild(2).gameObject);
        Tap("GemsPriceUI/OkBtn");
        Assert.Equal(0, PropVar.GetPropNum(1003));
        Assert.Equal(UIState.MoneyShopUI, UIManageSelectLevel.stateStack.Peek());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CombineAWeaponFromItsParts()
    {
        // Exactly the counts row 0 needs, so the combine uses up all of them.
        PropVar.SetPropNum(1001, 1);
        PropVar.SetPropNum(1002, 2);
        PropVar.SetPropNum(1003, 3);
        OpenCombine();
        // The count goes from 1 to 2, matching the saved "combinCount" checked below.
        GameVar.combinCount = 1;
        GameVar.SetCurrMission(0, 8); // "Combine 1 weapon(s)", already passed: the next combine finishes it
        // Child 3 of a row is its combine item, after the three part items.
        Tap(Grid(Rows + "/0").GetChild(3).gameObject);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { PropVar.GetPropNum(1001), PropVar.GetPropNum(1002), PropVar.GetPropNum(1003) });
        Assert.Equal(2059, PlayerPrefs.GetInt("Aerolite"));
        Assert.Equal(2, PlayerPrefs.GetInt("combinCount"));
        Assert.Equal(1, GameVar.GetFshMis(7));
        Assert.Equal("Aerolite", m.usl.winLotteryUI.weaponNameLabel.text);
        // After the combine, the combine item shows the coin sprite and the parts read short
        // again.
        Assert.Equal("ui_img_jinbi", Grid(Rows + "/0").GetChild(3).GetComponent<UISprite>().spriteName);
        Assert.Equal("[D31B1B]0[-]/3", Have(0, 2));
        Assert.Empty(Engine.Errors);
    }
}
