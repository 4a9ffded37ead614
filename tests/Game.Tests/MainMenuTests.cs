/*
 * Tests the main menu (scene 1) and the money shop by loading scenes through Scenes.Build and
 * acting as a user would. StartMenu loads scene 0, steps the engine into scene 1 and returns the
 * MainPageSceneManage on UI Root; each test then calls the private Start to keep it in menu and
 * ui. Builders such as Settings, Daily, TimeShop and Quit add hidden panels under UI Root and
 * assign them to the menu's fields before a test opens them. Actions are taps through
 * UICamera.Click, key presses through Escape and time through Engine.Step or Engine.Run, and the
 * checks read PlayerPrefs, menu.currentState, label text and Engine.Errors.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The main menu (scene 1) and the money shop, started as the host starts the game.
public class MainMenuTests : GameTest
{
    /// <summary>
    /// Both are set by Start and are replaced when a test reloads scene 1.
    /// </summary>
    MainPageSceneManage menu;
    GameObject ui;

    // Scene 0 -> scene 1 through the game's own LoadingSceneMag, up to the menu's Start (host/Scenes.cs builds both).
    internal static MainPageSceneManage StartMenu()
    {
        // Every index, not only 0 and 1, is built by Scenes.Build.
        Application.SceneLoader = i => Scenes.Build(i);
        Application.LoadLevel(0);
        Engine.Step(2);
        // Looked up by name, so it finds whichever UI Root the latest load made.
        return GameObject.Find("UI Root").GetComponent<MainPageSceneManage>();
    }

    /// <summary>
    /// Each test calls this itself; it is not run by the engine.
    /// </summary>
    void Start() { menu = StartMenu(); ui = menu.gameObject; }

    internal static T Get<T>(GameObject parent, string path) where T : Component
    {
        GameObject go = Scenes.Child(parent, path);
        T c = go.GetComponent<T>();
        // Returns the T already on the object if there is one, otherwise adds one, so Tab can ask
        // for a sprite and then a button under the same name.
        return c != null ? c : go.AddComponent<T>();
    }

    static void Set(object o, string field, object value)
    {
        // Only non-public instance fields are found; a public field name makes GetField return
        // null and SetValue throw.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
    }

    // A button of the scene wired to `call`, tapped as a user does.
    static void Click(GameObject parent, string path, EventDelegate.Callback call)
    {
        UIButton b = Get<UIButton>(parent, path);
        // The test wires the handler itself, then taps the button.
        EventDelegate.Add(b.onClick, call);
        UICamera.Click(b.gameObject);
    }

    internal static void Escape()
    {
        // The key is down for exactly one step and up for the next, so each call counts as a fresh
        // press.
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Input.SetKey(KeyCode.Escape, false);
        Engine.Step();
    }

    // The panels the menu's inspector fields point at, hidden as the scene holds them.
    GameObject Panel(string name)
    {
        // Made under UI Root and hidden, ready for the menu's open methods to show it.
        GameObject p = Scenes.Child(ui, name);
        p.SetActive(false);
        return p;
    }

    SetttingUI Settings()
    {
        GameObject p = menu.settingObj = Panel("Setting");
        var s = p.AddComponent<SetttingUI>();
        s.mainPageMag = menu;
        s.myTweenScale = p.AddComponent<TweenScale>();
        s.soundTog = Get<UIToggle>(p, "Sound");
        s.musicTog = Get<UIToggle>(p, "Music");
        // Both toggles start on, and are set before their onChange handlers are added, so these
        // assignments cannot go through the new handlers.
        s.soundTog.value = s.musicTog.value = true;
        s.soundTog.onChange.Add(new EventDelegate(s.SoundBtn));
        s.musicTog.onChange.Add(new EventDelegate(s.MusicBtn));
        return s;
    }

    DailyLandUIManage Daily()
    {
        GameObject p = menu.dailyLandObj = Panel("DailyLand");
        var d = p.AddComponent<DailyLandUIManage>();
        for (int i = 1; i <= 7; i++)
        {
            // Seven days, Day1 to Day7, each with a button calling GetCoinBtn and the sprites and
            // labels the dialog writes to.
            GameObject day = Scenes.Child(p, "Main/Day" + i);
            day.AddComponent<UIButton>().onClick.Add(new EventDelegate(d.GetCoinBtn));
            Get<UISprite>(day, "Bg");
            Get<UILabel>(day, "Bg/Label");
            Get<UISprite>(day, "Coin/Circle");
            Get<UISprite>(day, "Coin");
            Get<UILabel>(day, "LabelBg/Text");
        }
        // The Main object made for the day paths above; these private fields are set by
        // reflection.
        Set(d, "mainUI", p.transform.Find("Main"));
        Set(d, "myTweenScale", p.AddComponent<TweenScale>());
        Set(d, "bg", Scenes.Child(p, "Bg").transform);
        Set(d, "backBtn", Scenes.Child(p, "Back").transform);
        d.uiManage = menu;
        d.descLabel = Get<UILabel>(p, "Desc");
        return d;
    }

    TimeShoppingManage TimeShop()
    {
        GameObject p = menu.timeShoppingObj = Panel("TimeShoppingUI");
        var t = p.AddComponent<TimeShoppingManage>();
        Set(t, "tweenPos", p.AddComponent<TweenPosition>());
        t.timeLabel = Get<UILabel>(p, "Time");
        return t;
    }

    QuitGameUI Quit()
    {
        GameObject p = menu.quitGameUI = Panel("QuitGame");
        var q = p.AddComponent<QuitGameUI>();
        q.uiManage = menu;
        Set(q, "myTweenScale", p.AddComponent<TweenScale>());
        q.bg = Scenes.Child(p, "Bg").transform;
        q.yesBtn = Scenes.Child(p, "Yes").transform;
        q.noBtn = Scenes.Child(p, "No").transform;
        q.moreGameBtn = Scenes.Child(p, "More").transform;
        q.exitLabel = Scenes.Child(p, "Label").transform;
        return q;
    }

    // The money shop prefab (moneyShopPre): tabs, six pack items, seven gift rows.
    internal static GameObject ShopPrefab(string grid)
    {
        // Starts inactive and is registered as the "MoneyShopUI" resource; grid is the path prefix
        // for the gift list, so OpenShop puts it at MoneyShopUI/Center/ShopBg/Scroll View.
        var p = new GameObject("MoneyShop");
        p.SetActive(false);
        p.AddComponent<UIPanel>();
        var m = p.AddComponent<MoneyShopUIManage>();
        m._myScale = p.AddComponent<TweenScale>();
        m.bg = Scenes.Child(p, "Bg");
        m.backBtn = Scenes.Child(p, "Back");
        m.coinBtn = Tab(p, "CoinBtn", m.CoinBtn);
        m.gemBtn = Tab(p, "GemBtn", m.GemBtn);
        m.giftBtn = Tab(p, "GiftBtn", m.GiftBtn);
        m.shopCenter = Scenes.Child(p, "Center").transform;
        // items[0] to items[5] hold ItemBg1 to ItemBg6.
        m.items = new Transform[6];
        for (int i = 1; i <= 6; i++)
        {
            GameObject item = Scenes.Child(p, "Center/ItemBg" + i);
            Get<UILabel>(item, "Btn/Label");
            Get<UILabel>(item, "CoinLabel");
            Get<UISprite>(item, "Coin");
            m.items[i - 1] = item.transform;
        }
        m.scrollView = Get<UIScrollView>(p, grid + "Scroll View");
        // Seven gift rows named 1 to 7, each with a name, a price label and a buy button.
        for (int i = 1; i <= 7; i++)
        {
            GameObject row = Scenes.Child(p, grid + "Scroll View/Grid/" + i);
            Get<UILabel>(row, "GiftBg/Name");
            Get<UILabel>(row, "PriceBg/Label");
            Get<UIButton>(row, "BuyBtn");
        }
        Resources.Register("MoneyShopUI", p);
        return p;
    }

    static UIButton Tab(GameObject shop, string name, EventDelegate.Callback call)
    {
        Get<UISprite>(shop, name);
        UIButton b = Get<UIButton>(shop, name);
        b.onClick.Add(new EventDelegate(call));
        return b;
    }

    MoneyShopUIManage OpenShop()
    {
        // Starts the menu, sets the prefab, taps ShopBtn and runs half a second, then returns the
        // first MoneyShopUIManage found under UI Root.
        Start();
        menu.moneyShopPre = ShopPrefab("MoneyShopUI/Center/ShopBg/");
        Click(ui, "ShopBtn", menu.OpenMoneyShopUI);
        Engine.Run(0.5f);
        return ui.GetComponentInChildren<MoneyShopUIManage>();
    }

    static string Text(Component root, string path) { return root.transform.Find(path).GetComponent<UILabel>().text; }

    // Both set the map as the next scene and go there through the loading scene.
    [Theory]
    [InlineData("PlayGame")]
    [InlineData("Loading")]
    public void PlayGoesToTheLevelMapThroughTheLoadingScene(string entry)
    {
        Start();
        menu.SendMessage(entry);
        // The next-scene number is saved as soon as the message is handled, before any engine
        // step.
        Assert.Equal(2, PlayerPrefs.GetInt("loadLevelNum"));
        Engine.Step();
        // One step reaches the loading scene 0, the next reaches scene 2.
        Assert.Equal(0, Application.loadedLevel);
        Engine.Step();
        Assert.Equal(2, Application.loadedLevel);
        Assert.Null(GameObject.Find("UI Root"));
        // The sound manager is still set after the menu's UI Root is gone.
        Assert.NotNull(SoundManage.Instance);
        Assert.Empty(Engine.Errors);
    }

    // A saved mute is applied at the start and shown as a toggle off.
    [Fact]
    public void SettingsOpenWithTheSavedMuteAndClose()
    {
        // Saved before Start so the menu reads the mute as it starts.
        PlayerPrefs.SetInt("musicMute", 1);
        Start();
        Assert.True(SoundManage.Instance.bgAudio.mute);
        SetttingUI s = Settings();
        Click(ui, "SettingBtn", menu.OpenSettingUI);
        Assert.True(s.gameObject.activeSelf);
        Assert.Equal(UIState.SettingUI, menu.currentState);
        // The toggle was created on, so it reads off only because opening the settings applied the
        // saved mute.
        Assert.False(s.musicTog.value);
        Assert.True(s.soundTog.value);
        Escape();
        // The second of engine time lets the close finish before the panel is checked.
        Engine.Run(1f);
        Assert.False(s.gameObject.activeSelf);
        Assert.Equal(UIState.MainPage, menu.currentState);
    }

    // A toggle switched off mutes its sources and is saved (1 = muted).
    [Fact]
    public void SoundAndMusicTogglesMuteTheirSourcesAndAreSaved()
    {
        Start();
        SetttingUI s = Settings();
        menu.OpenSettingUI();
        // Sound mute covers myAudio, shortAudio and longAudio only; bgAudio follows the music
        // toggle alone.
        UICamera.Click(s.soundTog.gameObject);
        SoundManage sm = SoundManage.Instance;
        Assert.Equal(1, PlayerPrefs.GetInt("soundMute"));
        Assert.True(sm.myAudio.mute && sm.shortAudio.mute && sm.longAudio.mute);
        Assert.False(sm.bgAudio.mute);
        UICamera.Click(s.musicTog.gameObject);
        Assert.Equal(1, PlayerPrefs.GetInt("musicMute"));
        Assert.True(sm.bgAudio.mute);
        // A second tap turns sound back on and saves 0.
        UICamera.Click(s.soundTog.gameObject);
        Assert.Equal(0, PlayerPrefs.GetInt("soundMute"));
        Assert.False(sm.myAudio.mute);
    }

    // Off a device the platform gives no bonus count, so Start opens nothing; opened, the dialog shows the
    // saved days as claimed and has no day to claim.
    [Fact]
    public void DailyBonusOffDeviceShowsSavedDaysAndNothingToClaim()
    {
        PlayerPrefs.SetInt("dailyLand", 2);
        Start();
        DailyLandUIManage d = Daily();
        Assert.False(d.gameObject.activeSelf);
        menu.OpenDailyLand();
        Assert.Equal(UIState.DailyBonus, menu.currentState);
        Assert.Equal("Daily Bonus", d.descLabel.text);
        // With dailyLand 2 saved, the dialog's labels, colours and claim state below are those the
        // code under test writes.
        Assert.Equal("1500", Text(d, "Main/Day1/Bg/Label"));
        Assert.Equal("20", Text(d, "Main/Day7/Bg/Label"));
        Assert.Equal(Color.black, d.transform.Find("Main/Day3/Coin").GetComponent<UISprite>().color);
        Assert.Equal(Color.grey, d.transform.Find("Main/Day4/LabelBg/Text").GetComponent<UILabel>().color);
        // Tapping Day4 pays nothing: coins stay at 1500, the same amount
        // APackIsCreditedOnlyOnThePurchaseAnswer reads before any purchase, and the count stays 0.
        UICamera.Click(d.transform.Find("Main/Day4").gameObject);
        Assert.Equal(1500, GameVar.GetCoins());
        Assert.Equal(0, PlayerPrefs.GetInt("dailyLandCount"));
        Assert.Empty(Engine.Errors);
    }

    // On a device, the test does the Android activity's part, answering the Java methods the bonus asks.
    [Fact]
    public void DailyBonusOpensFromTheSecondLaunchAndPaysEachDayOnce()
    {
        // Shared with the answers below, so the test can change what the activity reports between
        // launches.
        int bonus = 0, sets = 0;
        var device = new AndroidJavaObject("activity");
        device.answers["isNetworkAccess"] = a => true;
        device.answers["internalGetBonusCount"] = a => bonus;
        // Each set is counted and makes later reads answer -1, until the test sets a new count
        // itself.
        device.answers["internalSetBonusCount"] = a => { sets++; bonus = -1; return null; };
        Platform.currentActivity = device;
        DailyLandUIManage d = null;
        // Every load of scene 1 makes a new UI Root, so the menu and the Daily panel are fetched
        // and built again each time.
        Application.SceneLoader = i =>
        {
            Scenes.Build(i);
            if (i != 1) return;
            ui = GameObject.Find("UI Root");
            menu = ui.GetComponent<MainPageSceneManage>();
            d = Daily();
        };
        Application.LoadLevel(0);
        Engine.Step(2);
        Assert.False(d.gameObject.activeSelf); // the first launch only sets the flag
        // Sets the static land flag, reloads scene 1 and steps once so its Start runs.
        Action launch = () => { MainPageSceneManage.land = true; Application.LoadLevel(1); Engine.Step(); };
        launch();
        Assert.True(d.gameObject.activeSelf);
        Assert.Equal(UIState.DailyBonus, menu.currentState);
        GameObject day1 = d.transform.Find("Main/Day1").gameObject;
        // Two taps, one payment: 1500 plus 1500 gives 3000 coins, the count becomes 1 and the
        // activity is told once.
        UICamera.Click(day1);
        UICamera.Click(day1);
        Assert.Equal(3000, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("dailyLandCount"));
        // The -1 default tells a stored 0 apart from a missing key.
        Assert.Equal(0, PlayerPrefs.GetInt("dailyLand", -1));
        Assert.Equal(1, sets);
        launch(); // the same day: nothing more to claim
        Assert.False(d.gameObject.activeSelf);
        // A count of 6 makes Day7 the day to claim; its 20 gems on top of the 10 held give the 30
        // checked below.
        bonus = 6;
        launch();
        UICamera.Click(d.transform.Find("Main/Day7").gameObject);
        Assert.Equal(30, PlayerPrefs.GetInt("PlayerGems"));
        Assert.Equal(2, PlayerPrefs.GetInt("dailyLandCount"));
        Assert.Equal(6, PlayerPrefs.GetInt("dailyLand"));
        Assert.Equal(2, sets);
        Assert.Empty(Engine.Errors);
    }

    // Closing the bonus dialog that Start opened goes on to the 48-hour shop.
    [Fact]
    public void ClosingTheDailyBonusOpensTheTimeShop()
    {
        Start();
        Daily();
        TimeShop();
        menu.OpenDailyLand();
        // The static flag is set after opening, as Start sets it when it opens the dialog itself.
        MainPageSceneManage.openDialy = true;
        Click(menu.dailyLandObj, "Back", menu.CloseDailyLand);
        // The state is MainPage right after the tap; the time shop opens only after the second of
        // engine time.
        Assert.Equal(UIState.MainPage, menu.currentState);
        Engine.Run(1f);
        Assert.False(menu.dailyLandObj.activeSelf);
        Assert.True(menu.timeShoppingObj.activeSelf);
        Assert.Equal(UIState.TimeShopping, menu.currentState);
    }

    // 48 hours from the first visit; the button's label and the opened shop count down.
    [Fact]
    public void TimeShopCountsDownAndOpensAndCloses()
    {
        // First visit one hour ago, so about 47 of the 48 hours remain; the pattern allows a few
        // seconds to have passed.
        PlayerPrefs.SetString("firstTimeShopping", (DateTime.Now.Ticks - TimeSpan.TicksPerHour).ToString());
        Start();
        TimeShoppingManage t = TimeShop();
        Assert.Matches("^(47:00:00|46:59:5[0-9])$", menu.timeLabel.text);
        string first = menu.timeLabel.text;
        Engine.Run(1f);
        // One second of engine time is enough for the label to change.
        Assert.NotEqual(first, menu.timeLabel.text);
        Click(ui, "TimeShopping", menu.OpenTimeShopping);
        Assert.True(t.gameObject.activeSelf);
        Assert.Equal(UIState.TimeShopping, menu.currentState);
        Assert.Matches("^4[67]:[0-9]{2}:[0-9]{2}$", t.timeLabel.text);
        Escape();
        Assert.Equal(UIState.MainPage, menu.currentState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TimeShopIsHiddenAfter48Hours()
    {
        // 49 hours ago is past the 48, so Start hides the button and sets the static overTime.
        PlayerPrefs.SetString("firstTimeShopping", (DateTime.Now.Ticks - 49 * TimeSpan.TicksPerHour).ToString());
        Start();
        Assert.False(menu.timeShopping.activeSelf);
        Assert.True(MainPageSceneManage.overTime);
    }

    // The shop opens over the menu (time paused), shows the packs of each tab and closes.
    [Fact]
    public void MoneyShopOpensShowsEachTabAndCloses()
    {
        MoneyShopUIManage shop = OpenShop();
        Assert.Equal(UIState.MoneyShopUI, menu.currentState);
        // Time stands still while the shop is open and is set back to 1 when it closes.
        Assert.Equal(0f, Time.timeScale);
        // The coin tab's first pack reads x5000 and the gem tab's x20.
        Assert.Equal("x5000", Text(shop.shopCenter, "ItemBg1/CoinLabel"));
        UICamera.Click(shop.gemBtn.gameObject);
        Assert.Equal("x20", Text(shop.shopCenter, "ItemBg1/CoinLabel"));
        Engine.Run(0.2f); // the tabs swap handlers while time stands still: the second now shows coins
        UICamera.Click(shop.gemBtn.gameObject);
        Assert.Equal("x5000", Text(shop.shopCenter, "ItemBg1/CoinLabel"));
        UICamera.Click(shop.giftBtn.gameObject);
        // The gift tab hides the pack items and shows the gift list.
        Assert.False(shop.items[0].gameObject.activeSelf);
        Assert.True(shop.scrollView.gameObject.activeSelf);
        Assert.Equal("Unlock all weapons", Text(shop.scrollView, "Grid/1/GiftBg/Name"));
        // Row 4 is gift 4, at its price of 300 gems.
        Assert.Equal("x300", Text(shop.scrollView, "Grid/4/PriceBg/Label"));
        Click(shop.gameObject, "Back", shop.CloseMoneyShopUI);
        Assert.False(shop.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(Engine.Errors);
    }

    // The button only asks the store; the pack is credited by the store's answer alone, which a test gives here.
    [Fact]
    public void APackIsCreditedOnlyOnThePurchaseAnswer()
    {
        MoneyShopUIManage shop = OpenShop();
        // items[2] is ItemBg3; the tap alone leaves coins at 1500 and ADFree at 0.
        shop.BuyBtn(shop.items[2].gameObject);
        Assert.Equal(1500, GameVar.GetCoins());
        Assert.Equal(0, GameVar.ADFree);
        Platform.Instance().OnPurchaseSuccess("product_03");
        // After the answer, 1500 plus 30000 gives 31500 coins, and ADFree is saved as 1.
        Assert.Equal(31500, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("ADFree"));
    }

    // Gift 4 (cold weapons, 300 gems) is refused with 10 gems, then bought, saved and greyed out; then gift 2.
    [Fact]
    public void AGiftIsBoughtWithGemsAndRefusedWithoutEnough()
    {
        MoneyShopUIManage shop = OpenShop();
        UICamera.Click(shop.giftBtn.gameObject);
        GameObject buy = shop.scrollView.transform.Find("Grid/4/BuyBtn").gameObject;
        UICamera.Click(buy);
        // With 10 gems the buy is refused: gems stay 10 and nothing is saved.
        Assert.Equal(10, GameVar.GetGems());
        Assert.False(PlayerPrefs.HasKey("itemNum3"));
        // The 0 left after the 300 price shows that these 290, together with the 10 held, give
        // exactly 300.
        GameVar.SetGems(290);
        UICamera.Click(buy);
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerGems"));
        // itemNum3 is the saved key for row 4, so the saved keys count rows from 0.
        Assert.Equal(1, PlayerPrefs.GetInt("itemNum3"));
        Assert.True(WeaponVar.WeaponIsUnlock(2002));
        Assert.False(WeaponVar.WeaponIsUnlock(2001));
        // The bought row's button is disabled so it cannot be bought again.
        Assert.False(buy.GetComponent<UIButton>().isEnabled);
        // Gift 2 (One Shot) is counted for the battles; the menu has no battle bar to refresh.
        GameVar.SetGems(ReadConfigTable.PayPropInfoDict[12002].price);
        UICamera.Click(shop.scrollView.transform.Find("Grid/2/BuyBtn").gameObject);
        Assert.Equal(0, GameVar.GetGems());
        Assert.Equal(1, PlayerPrefs.GetInt("OneShot"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MoreGamesHidesTheRedDotForGood()
    {
        // A saved 1 shows the red dot; tapping MoreGame saves 2 and hides it.
        PlayerPrefs.SetInt("firstLogin", 1);
        Start();
        Assert.True(menu.smallRed.gameObject.activeSelf);
        Click(ui, "MoreGame", menu.MoreGame);
        Assert.False(menu.smallRed.gameObject.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("firstLogin"));
    }

    // Under 3 unlocked levels the button shows a tip; with 3, back on the menu, it loads the fitting room.
    [Fact]
    public void FittingRoomIsLockedUnderThreeLevelsThenLoadsScene7()
    {
        Start();
        // A hidden Tips panel with a label is built for the locked tap to show.
        GameObject tip = Panel("Tips");
        UILabel label = Get<UILabel>(tip, "Label");
        menu.tips = tip.AddComponent<Tips>();
        UICamera.Click(menu.bossBtn.gameObject);
        Assert.True(tip.activeSelf);
        Assert.Equal("Unlock by completing 2 mission", label.text);
        // The locked tap starts no load; after 2.1 seconds the tip hides again.
        Assert.Equal(0, PlayerPrefs.GetInt("loadLevelNum"));
        Engine.Run(2.1f);
        Assert.False(tip.activeSelf);
        GameVar.SetUnlockedNum(3);
        // Reloading scene 1 makes a new menu that reads the 3 unlocked levels.
        Application.LoadLevel(1);
        Engine.Step();
        menu = GameObject.Find("UI Root").GetComponent<MainPageSceneManage>();
        UICamera.Click(menu.bossBtn.gameObject);
        Assert.Equal(7, PlayerPrefs.GetInt("loadLevelNum"));
        // Two steps take the game through the loading scene to scene 7.
        Engine.Step(2);
        Assert.Equal(7, Application.loadedLevel);
        Assert.Empty(Engine.Errors);
    }

    // Escape opens the dialog with room for the exit ad; the first back drops it, the second closes; Yes quits.
    [Fact]
    public void QuitDialogOpensOnEscapeClosesOnBackAndConfirmQuits()
    {
        Start();
        QuitGameUI q = Quit();
        Escape();
        Assert.True(q.gameObject.activeSelf);
        Assert.Equal(UIState.GameQuitUI, menu.currentState);
        // The first Escape opens the dialog with Yes at -320; the second moves it to -50.
        Assert.Equal(-320f, q.yesBtn.localPosition.y);
        Escape();
        Assert.Equal(-50f, q.yesBtn.localPosition.y);
        // The third Escape closes the dialog after a second of engine time; the fourth opens it
        // again for the Yes tap.
        Escape();
        Engine.Run(1f);
        Assert.False(q.gameObject.activeSelf);
        Assert.Equal(UIState.MainPage, menu.currentState);
        Escape();
        Click(q.gameObject, "Yes", q.ConfirmBtn);
        Assert.True(Application.QuitRequested);
        Assert.Empty(Engine.Errors);
    }
}
