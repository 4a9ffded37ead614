using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static BattleScene;

public class BattleFlowTests : GameTest
{
    static string Label(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
    static State<Player> BossState() { return ExecuteEnter.Instance.GetCurrentState(); }

    // A weapon's killing blow: the life change, then the message weapons send to the UI entity.
    static void KillBoss()
    {
        GameVar.ChangeLife(-GameVar.GetLife());
        DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0, null);
    }

    static void WinLevel(int level)
    {
        BattleScene.Build(level);
        Engine.Run(1f);
        KillBoss();
        Assert.Equal(UIState.Drops, BattleScene.Ui.currentState);
        Click("Drops(Clone)/Bg/OkBtn");
    }

    [Theory]
    [InlineData(2, null, "89", false)]
    [InlineData(1, null, "90", false)]
    [InlineData(2, "smallGameFace", "59", true)]
    public void StartingALevelRegistersTheEntitiesAndStartsTheClock(int level, string flag, string clock, bool smallGame)
    {
        if (flag != null) PlayerPrefs.SetInt(flag, 1);
        BattleScene.Build(level);

        Assert.IsType<Player>(EntityManager.Instance().GetGameEntityByID(0));
        Assert.IsType<Weapon>(EntityManager.Instance().GetGameEntityByID(1));
        Assert.IsType<UIManage>(EntityManager.Instance().GetGameEntityByID(2));
        Assert.Equal(clock, BattleScene.Run.timeShowLabel.text);
        Assert.Equal(smallGame, ExecuteEnter.inSmallGameMode);
        foreach (string f in GameVar.smallGameArr) Assert.Equal(0, PlayerPrefs.GetInt(f));
        Assert.Equal(ReadConfigTable.GameLevelInfoDict[8000 + level].boss_energy, GameVar.GetLife());
        Assert.Equal("100/100", BattleScene.RunMag.myLifeNumber.text);
        foreach (var e in Engine.Errors) System.Console.WriteLine("ERR " + e);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheCountdownTicksAndRunningOutOpensTheLoseScreen()
    {
        BattleScene.Build(2);
        BattleScene.Run.SetCountDown(3f);
        Engine.Run(1f);
        Assert.Equal("2", BattleScene.Run.timeShowLabel.text);
        Assert.False(GameLoseUIManage.gamelose);

        Engine.Run(3f);
        Assert.True(GameLoseUIManage.gamelose);
        Assert.True(GameObject.Find("GameLose(Clone)").activeSelf);
        Assert.Equal(UIState.GameLoseUI, BattleScene.Ui.currentState);
        Assert.IsType<GameEndState<Player>>(BossState());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void KillingTheBossShowsTheDropThenTheWinScreenSavesTheResultAndNextGoesToTheMap()
    {
        GameVar.SetEnergy(5);
        GameVar.SetCurrentTime(System.DateTime.Now.Ticks - 2390 * System.TimeSpan.TicksPerSecond);
        BattleScene.Build(2);
        Engine.Run(5f);
        int coins = GameVar.GetCoins();
        KillBoss();
        GameObject drops = GameObject.Find("Drops(Clone)");
        string[] dropImgs = { "1004", "1005", "1006" };
        Assert.Contains(drops.transform.Find("Bg/Drop").GetComponent<UISprite>().spriteName,
            System.Array.ConvertAll(dropImgs, id => ReadConfigTable.PropInfoDict[int.Parse(id)].img));
        Assert.Equal(1, PlayerPrefs.GetInt("KillCount"));

        Click("Drops(Clone)/Bg/OkBtn");
        Engine.Run(3f);
        Assert.False(drops.activeSelf);
        Assert.Equal(UIState.GameWinUI, BattleScene.Ui.currentState);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStar2"));
        Assert.True(PlayerPrefs.GetInt("LevelScore2") > 1090 + 8400);
        Assert.Equal(3, PlayerPrefs.GetInt("UnlockedLevel"));
        Assert.Equal(coins + 100, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("firstWinLevel2"));
        Assert.Equal("100", Label("GameWin(Clone)/Gold"));
        Assert.Equal(6f, PlayerPrefs.GetFloat("PlayerEnergy")); // the top bar adds the whole interval away
        Assert.IsType<GameEndState<Player>>(BossState());

        Assert.Equal(2, PropVar.GetPropNum(1004) + PropVar.GetPropNum(1005) + PropVar.GetPropNum(1006));

        Click("GameWin(Clone)/MainBg/NextBtn");
        Engine.Step(3);
        Assert.True(GameVar.nextLevel);
        Assert.Equal(1, GameVar.GetWeaponRecommCount());
        Assert.Equal(new List<int> { 4, 0, 2 }, BattleScene.Loaded);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheBossHitsBackUntilTheUserDiesThenLoseMenuGoesToTheMap()
    {
        BattleScene.Build(2);
        BattleScene.Run.SetCountDown(600f);
        var hits = new HashSet<string>();
        for (int i = 0; i < 1200 && !GameLoseUIManage.gamelose; i++)
        {
            Engine.Run(0.5f);
            hits.Add(BattleScene.RunMag.myLifeEffect.text);
        }
        Assert.True(GameLoseUIManage.gamelose);
        Engine.Run(0.5f);
        Assert.Contains(hits, h => h != null && System.Text.RegularExpressions.Regex.IsMatch(h, @"^-(1[5-9]|2[0-4])hp$"));
        Assert.True(GameVar.GetMyLife() <= 0);
        Assert.False(BattleScene.RunMag.myLifeContainer.gameObject.activeSelf);
        Assert.Equal(UIState.GameLoseUI, BattleScene.Ui.currentState);

        Click("GameLose(Clone)/Bg/MenuBtn");
        Engine.Step(3);
        Assert.Equal(2, PlayerPrefs.GetInt("loadLevelNum"));
        Assert.Equal(new List<int> { 4, 0, 2 }, BattleScene.Loaded);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void G1_PauseRetryClearsTheStaticsAndRestartsTheLevel()
    {
        BattleScene.Build(2);
        Engine.Run(1f);
        Player before = Player.instance;
        float energy = GameVar.GetEnergy();
        Click("GameRunUI/LeftTopContent/PauseBtn");
        Engine.Run(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(UIState.GameTipUI, BattleScene.Ui.currentState);

        Click("Pause/Bg/RetryBtn");
        Assert.True(ExecuteEnter.IsStopRun);
        Assert.Null(SwitchToSelectSceneMag.Instance);
        Assert.Null(UIPool.Instance);
        Engine.Step(3);
        Assert.Equal(new List<int> { 4, 0, 4 }, BattleScene.Loaded);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(ExecuteEnter.IsStopRun);
        Assert.NotSame(before, Player.instance);
        Assert.Same(Player.instance, EntityManager.Instance().GetGameEntityByID(0));
        Engine.Run(1f);
        Assert.Equal("88", BattleScene.Run.timeShowLabel.text);
        Assert.Equal(energy, GameVar.GetEnergy());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J34_PauseResumesWithEscapeAndMenuLeavesForTheMap()
    {
        BattleScene.Build(3);
        Engine.Run(1f);
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Input.SetKey(KeyCode.Escape, false);
        Engine.Run(0.5f);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Camera.main.GetComponent<BlurEffect>().enabled);
        string frozen = BattleScene.Run.timeShowLabel.text;
        Engine.Run(2f);
        Assert.Equal(frozen, BattleScene.Run.timeShowLabel.text);

        Input.SetKey(KeyCode.Escape, true);
        Engine.Step();
        Input.SetKey(KeyCode.Escape, false);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(UIState.GameRunUI, BattleScene.Ui.currentState);
        Assert.False(Camera.main.GetComponent<BlurEffect>().enabled);
        Engine.Run(1f);
        Assert.False(GameObject.Find("Pause").transform.Find("Bg").gameObject.activeSelf);
        Assert.NotEqual(frozen, BattleScene.Run.timeShowLabel.text);

        Click("GameRunUI/LeftTopContent/PauseBtn");
        Engine.Run(0.5f);
        Click("Pause/Bg/MenuBtn");
        Engine.Step(3);
        Assert.Equal(new List<int> { 5, 0, 2 }, BattleScene.Loaded);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheTimeButtonStopsTheClockAndTheTipPanelResetsTheBoss()
    {
        BattleScene.Build(2);
        Engine.Run(1f);
        Click("GameRunUI/LeftTopContent/TimeBtn");
        Assert.Equal(0f, Time.timeScale);
        Engine.Run(2f);
        Assert.Equal("88", BattleScene.Run.timeShowLabel.text);
        Click("GameRunUI/LeftTopContent/TimeBtn");
        Engine.Run(1f);
        Assert.Equal("87", BattleScene.Run.timeShowLabel.text);

        // The tip panel (opened from a scene button) shows, then stops time; Continue gives the battle back.
        TipUIManage tip = GameObject.Find("TipUI").GetComponent<TipUIManage>();
        Transform tipBg = tip.transform.Find("Bg");
        tipBg.gameObject.SetActive(false);
        tip.OpenTipUI();
        Assert.Equal(UIState.GameTipUI, BattleScene.Ui.currentState);
        Engine.Run(0.5f);
        Assert.True(tipBg.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Click("TipUI/Bg/ContinueBtn");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(UIState.GameRunUI, BattleScene.Ui.currentState);
        Engine.Run(1f);
        Assert.Equal("86", BattleScene.Run.timeShowLabel.text);

        tip.OpenTipUI();
        Engine.Run(0.5f);
        Click("TipUI/Bg/ResetBtn");
        Assert.Equal(1f, Time.timeScale);
        Assert.IsType<NullWeaponState<Weapon>>(((Weapon)EntityManager.Instance().GetGameEntityByID(1)).GetFSM().GetCurrentState());
        Assert.False(Camera.main.GetComponent<PublicSenceData>().weaponPos.gameObject.activeSelf);
        Assert.False(GameObject.Find("TipUI").transform.Find("Bg").gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AgainOpensTheMissionPopupWhoseGoCostsEnergyOrOffersEnergy()
    {
        WinLevel(2);
        Engine.Run(3f);
        Click("GameWin(Clone)/MainBg/AgainBtn");
        Assert.Equal(UIState.GameMissionUI, BattleScene.Ui.currentState);
        Assert.Equal("90s", Label("Mission(Clone)/MainMission/Time"));

        GameVar.SetEnergy(0);
        Click("Mission(Clone)/MainMission/GoBtn");
        Engine.Step(3);
        Assert.True(GameObject.Find("Mission(Clone)/Energy(Clone)").activeSelf);
        Assert.Equal(new List<int> { 4 }, BattleScene.Loaded);
        // A refill refused for lack of gems opens the shop, whose Back returns to the mission popup.
        GameVar.SetGems(5 - GameVar.GetGems());
        Click("Mission(Clone)/Energy(Clone)/Bg/BuyBtn");
        Assert.Equal(UIState.MoneyShopUI, BattleScene.Ui.currentState);
        Click("MoneyShop(Clone)/BackBtn");
        Assert.Equal(UIState.GameMissionUI, BattleScene.Ui.currentState);

        GameVar.SetEnergy(15);
        Click("Mission(Clone)/MainMission/GoBtn");
        Engine.Step(3);
        Assert.Equal(14f, PlayerPrefs.GetFloat("PlayerEnergy"));
        Assert.Equal(new List<int> { 4, 0, 4 }, BattleScene.Loaded);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALevelUpAtTheWinShowsThePopupWhoseCloseFinishesTheWinScreen()
    {
        GameVar.SetLevels(90);
        WinLevel(2);
        Engine.Step();
        Assert.Equal(UIState.LevelUpUI, BattleScene.Ui.currentState);
        Assert.Equal("lv.2", Label("LevelUp(Clone)/Bg/Level"));
        Assert.Equal(0, PlayerPrefs.GetInt("LevelUP"));
        Engine.Run(2f);
        Assert.Equal("", Label("GameWin(Clone)/Gold"));

        Click("LevelUp(Clone)/Bg/OkBtn");
        Engine.Run(3f);
        Assert.False(GameObject.Find("LevelUp(Clone)")?.activeSelf ?? false);
        Assert.Equal("100", Label("GameWin(Clone)/Gold"));
        Assert.IsType<GameEndState<Player>>(BossState());
        BackLeavesTheWinScreen(4);
    }

    // After a popup over the win screen closes, Back on the win screen goes to the map.
    static void BackLeavesTheWinScreen(int scene)
    {
        Assert.Equal(UIState.GameWinUI, BattleScene.Ui.currentState);
        MainMenuTests.Escape();
        Engine.Step(2);
        Assert.Equal(new List<int> { scene, 0, 2 }, BattleScene.Loaded);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheFirstWinOfLevelOneAsksForARatingThenFinishesTheWinScreen()
    {
        WinLevel(1);
        Engine.Run(1f);
        Assert.Equal(1, PlayerPrefs.GetInt("firstWinGame"));
        Assert.Equal(UIState.RateUI, BattleScene.Ui.currentState);
        Assert.Equal("", Label("GameWin(Clone)/Gold"));

        Click("Rate(Clone)/Bg/RateBtn");
        Engine.Run(3f);
        Assert.False(GameObject.Find("Rate(Clone)")?.activeSelf ?? false);
        Assert.Equal("50", Label("GameWin(Clone)/Gold"));
        Assert.IsType<GameEndState<Player>>(BossState());
        BackLeavesTheWinScreen(3);
    }

    [Fact]
    public void TheMoneyShopInBattleStopsTimeUntilItCloses()
    {
        BattleScene.Build(2);
        Engine.Run(1f);
        Click("GameRunUI/RightTopContent/AddBtn");
        Engine.Run(0.6f);
        Assert.Equal(UIState.MoneyShopUI, BattleScene.Ui.currentState);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("$" + ReadConfigTable.CoinInfoDict[6007].price, Label("MoneyShop(Clone)/MoneyShopUI/Center/ItemBg1/Btn/Label"));
        string frozen = BattleScene.Run.timeShowLabel.text;
        Engine.Run(2f);
        Assert.Equal(frozen, BattleScene.Run.timeShowLabel.text);

        // A gift refused for lack of gems opens the shop over itself; its Back still returns to the battle.
        GameVar.SetGems(5 - GameVar.GetGems());
        Click("MoneyShop(Clone)/GiftBtn");
        Click("MoneyShop(Clone)/MoneyShopUI/Center/ShopBg/Scroll View/Grid/2/BuyBtn");
        Assert.Equal(5, GameVar.GetGems());
        Click("MoneyShop(Clone)/BackBtn");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(UIState.GameRunUI, BattleScene.Ui.currentState);
        Assert.False(GameObject.Find("MoneyShop(Clone)")?.activeSelf ?? false);
        MainMenuTests.Escape();
        Assert.Equal(UIState.GameTipUI, BattleScene.Ui.currentState);
        Assert.Empty(Engine.Errors);
    }

    class Ent : BaseEntity
    {
        public readonly StateMachine<Ent> Fsm;
        public Ent(int id) : base(id) { Fsm = new StateMachine<Ent>(this); }
        public override bool HandleMessage(ref Telegram m) { return Fsm.HandleMessage(ref m); }
    }
    class Rec : State<Ent>
    {
        public string Log = "";
        public Message Handles;
        public override void Enter(Ent e) { Log += "enter "; }
        public override void Exit(Ent e) { Log += "exit "; }
        public override bool OnMessage(Ent e, ref Telegram m) { Log += m.msg + " "; return m.msg == Handles; }
    }

    [Fact]
    public void EntitiesMessagesStatesAndPoolsFollowTheFrameworkRules()
    {
        Assert.Null(DispatchMessage.Instance());
        N("Switch").A<SwitchToSelectSceneMag>().gameObject.SetActive(true);
        var a = new Ent(0);
        var skipped = new Ent(5);
        var b = new Ent(1);
        Assert.Equal(new[] { 0, 0, 1 }, new[] { a.GetID(), skipped.GetID(), b.GetID() });
        EntityManager.Instance().RegisterEntity(0, a);
        EntityManager.Instance().RegisterEntity(1, b);
        Assert.Throws<System.ArgumentException>(() => EntityManager.Instance().RegisterEntity(1, skipped));

        var first = new Rec { Handles = Message.RUN_TO_STAND };
        var second = new Rec();
        var global = new Rec();
        b.Fsm.SetGlobalState(global);
        b.Fsm.SetCurrentState(first);
        DispatchMessage.Instance().MessageDispatch(0, 1, Message.RUN_TO_STAND, 0, null);
        DispatchMessage.Instance().MessageDispatch(0, 1, Message.StartAttack, 0, null);
        DispatchMessage.Instance().MessageDispatch(7, 1, Message.StartAttack, 0, null);
        DispatchMessage.Instance().MessageDispatch(0, 7, Message.StartAttack, 0, null);
        Assert.Equal("enter RUN_TO_STAND StartAttack ", first.Log);
        Assert.Equal("enter StartAttack ", global.Log);

        b.Fsm.ChangeState(second);
        b.Fsm.RevertToPreviousState();
        Assert.Equal("enter RUN_TO_STAND StartAttack exit enter ", first.Log);
        Assert.Equal("enter exit ", second.Log);
        Assert.Same(second, b.Fsm.GetPreviousState());

        int made = 0, reset = 0;
        var pool = new ObjectPool<List<int>>(2, l => reset++, l => made++);
        List<int> x = pool.New(), y = pool.New();
        pool.Store(x);
        pool.Store(y);
        Assert.Same(y, pool.New());
        Assert.Same(x, pool.New());
        Assert.NotSame(x, pool.New());
        Assert.Equal((3, 2), (made, reset));
    }

    [Theory]
    [InlineData(320, 240, 512, 100, Quality.Worst)]
    [InlineData(320, 240, 512, 256, Quality.Low)]
    [InlineData(480, 320, 512, 64, Quality.Worst)]
    [InlineData(480, 320, 256, 256, Quality.Low)]
    [InlineData(480, 320, 512, 256, Quality.Medium)]
    [InlineData(1280, 720, 128, 128, Quality.Worst)]
    [InlineData(1280, 720, 384, 128, Quality.Low)]
    [InlineData(1280, 720, 1024, 476, Quality.Medium)]
    [InlineData(1280, 720, 1024, 477, Quality.High)]
    public void TheQualityIsDetectedOnceFromTheScreenAndTheMemory(int w, int h, int memory, int graphics, Quality expected)
    {
        Screen.SetResolution(w, h, true);
        SystemInfo.systemMemorySize = memory;
        SystemInfo.graphicsMemorySize = graphics;
        Assert.Equal(expected, GlobalInf.CurrentQuality);
        SystemInfo.systemMemorySize = 8192;
        Assert.Equal(expected, GlobalInf.CurrentQuality);
    }
}
