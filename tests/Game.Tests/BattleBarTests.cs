/*
 * Drives battle scenes made by GameTest's Build, each given a setup delegate (Shop or Skill here)
 * that adds the UI objects and prefabs the checked feature needs. It then taps, clicks or swipes
 * through NGUI and simulated touches, and advances game time with Engine.Run or Engine.Step. The
 * assertions read HUD labels, the UI state, PlayerPrefs and GameVar, so each one depends on the
 * Run or Step that comes before it. The last test builds the level map first through LevelMapScene
 * and only then the battle. Shop and Swipe are internal, so other test classes in the assembly can
 * call them, and every test ends by requiring Engine.Errors to be empty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static BattleScene;
using WID = PublicWeaponData.WeaponID;

// The in-battle weapon bar and shop, the view switch, the unique skill and +30 s, and the endless mode.
public class BattleBarTests : GameTest
{
    /// <summary>
    /// Looked up anew on each access, so it reads the camera of the scene the current test built.
    /// </summary>
    static PublicWeaponData Wd { get { return Cam.GetComponent<PublicWeaponData>(); } }
    /// <summary>
    /// Entity 1 is cast to Weapon, so this throws if that entity is anything else; the view test
    /// checks the type of the state it returns.
    /// </summary>
    static State<Weapon> WeaponState { get { return ((Weapon)EntityManager.Instance().GetGameEntityByID(1)).GetFSM().GetCurrentState(); } }
    /// <summary>
    /// Found by path on each use; if no info panel sits under UI Root, GetComponent is called on
    /// null and the test throws.
    /// </summary>
    static WeaponInfoUI Info { get { return GameObject.Find("UI Root/WeaponInfo(Clone)").GetComponent<WeaponInfoUI>(); } }
    /// <summary>
    /// The first UILabel under the tips object, read by the combine check in the first test.
    /// </summary>
    static string Tip { get { return Ui.tipsUI.GetComponentInChildren<UILabel>().text; } }

    // The battle scene's shop (under the HUD, moved onto the bar when opened), its item and details prefabs,
    // the bar's shop button, the view button and the scene's task tracker (also used by TutorialTests).
    internal static void Shop(int scene)
    {
        // The first test checks this bar's localPosition before opening the shop, after opening it
        // and after closing it.
        GameObject bar = RunUi.transform.Find("BottomScrollView/WeaponBar").gameObject;
        Btn(bar, "ShopBtn", RunMag.SwitchToWeaponShop);
        GameObject fp = RunUi.transform.Find("First_Person").gameObject;
        // The view button's click runs RunMag.ChangeOperateMode; the view test taps it twice.
        fp.A<UISprite>(); fp.A<UIButton>().onClick.Add(new EventDelegate(RunMag.ChangeOperateMode));
        UiRoot.A<MissionManage>();
        GameObject shop = N("WeaponShop", RunUi);
        shop.A<UIWidget>();
        // One WeaponShopUIManage serves as Ui.weaponShop: TapIcon searches its grid, and the first
        // test checks its parent.
        var ws = Ui.weaponShop = shop.A<WeaponShopUIManage>();
        ws.bg = N("Bg", shop).transform; ws.weaponBg = new Transform[0];
        GameObject sv = N("Scroll View", shop);
        sv.A<UIPanel>();
        // A single WeaponToggleManage is shared through RunMag.toggle, ws.toggle and
        // ws.toggleManage, and it points back to this same shop.
        var tm = RunMag.toggle = ws.toggle = ws.toggleManage = N("Tabs", shop).A<WeaponToggleManage>();
        tm.mainBgs = N("MainBgs", shop); tm.scroll = sv.A<UIScrollView>(); tm.grid = W<UIGrid>(sv, "Grid");
        ws.grid = tm.grid.transform; tm.weaponShop = tm.shopUIManage = ws;
        // Every shop item's icon gets a button, a collider and drag components, so TapIcon's
        // UICamera.Click lands on it; its drag item clones on drag.
        UiRoot.GetComponent<UIPool>().weaponShopPre = Prefab("ShopItem", g =>
        {
            var i = g.A<WeaponShopItem>();
            i.widget = g.A<UISprite>();
            i.name = W<UILabel>(g, "Name"); i.priceType = W<UISprite>(g, "PriceType"); i.price = W<UILabel>(g, "Price");
            i.weaponSprite = W<UISprite>(g, "Weapon");
            GameObject icon = i.weaponSprite.gameObject;
            icon.A<UIButton>(); icon.A<BoxCollider>(); icon.A<UIDragScrollView>(); icon.A<WeaponShopDragDropItem>().cloneOnDrag = true;
        });
        // The children are named Btn, EquipBtn and CloseBtn because the tests reach them by path
        // under WeaponInfo(Clone); the description label sits under Bg, not at the root.
        Ui.weaponInfoPre = Prefab("WeaponInfo", g =>
        {
            g.A<UIPanel>();
            var inf = g.A<WeaponInfoUI>();
            inf.myTweenScale = g.A<TweenScale>();
            inf.bg = N("Bg", g).transform;
            inf.weaponLevelLabel = W<UILabel>(g, "Level"); inf.weaponNameLabel = W<UILabel>(g, "Name");
            inf.attackLabel = W<UILabel>(g, "Attack"); inf.rangeLabel = W<UILabel>(g, "Range"); inf.coinLabel = W<UILabel>(g, "Coin");
            inf.descLabel = W<UILabel>(inf.bg.gameObject, "Desc");
            inf.weaponSprite = W<UISprite>(g, "Weapon"); inf.priceSprite = W<UISprite>(g, "PriceSprite");
            inf.btn = Btn(g, "Btn", null); inf.equipBtn = Btn(g, "EquipBtn", null);
            Btn(g, "CloseBtn", inf.CloseWeaponInfoUI);
        });
    }

    /// <summary>
    /// One second of game time after the click lets what the click started finish before the caller
    /// asserts.
    /// </summary>
    static void Tap(string path) { Click(path); Engine.Run(1f); }
    static void TapIcon(string img)
    {
        // First throws if no shop item shows that sprite, so a missing weapon fails here and not
        // at a later assert. The click's result is asserted as well, so a miss fails the test.
        WeaponShopItem item = Ui.weaponShop.grid.GetComponentsInChildren<WeaponShopItem>().First(i => i.weaponSprite.spriteName == img);
        Assert.True(UICamera.Click(item.weaponSprite.gameObject));
        Engine.Run(1f);
    }

    [Fact]
    public void TheBarOpensTheShopWhereAWeaponIsBoughtUpgradedAndEquippedAsTheSelectedOne()
    {
        Build(2, Shop);
        // After 1.5 s the bar is expected to rest at y 49, the baseline for the moves checked
        // below.
        Engine.Run(1.5f);
        Transform bar = RunUi.transform.Find("BottomScrollView/WeaponBar");
        Assert.Equal(new Vector3(0, 49, 0), bar.localPosition);

        Tap("UI Root/GameRunUI/BottomScrollView/WeaponBar/ShopBtn");
        Assert.Equal(new Vector3(0, 467, 0), bar.localPosition);
        Assert.Equal(bar, Ui.weaponShop.transform.parent);
        // Sprite 3 is the Hammer icon, as the name label asserted next shows; the panel offers it
        // for 300 coins with BUY.
        TapIcon("3");
        Assert.Equal(UIState.WeaponInfoUI, Ui.currentState);
        Assert.Equal(new[] { "Hammer", "x300", "BUY" }, new[] { Info.weaponNameLabel.text, Info.coinLabel.text, Info.descLabel.text });

        // The first tap buys at 300 and the second upgrades. The panel then shows level 2, attack
        // 15 -> 20 and the next price x400, and coins end at 1000 in both GameVar and the HUD
        // label.
        Tap("UI Root/WeaponInfo(Clone)/Btn");
        Tap("UI Root/WeaponInfo(Clone)/Btn");
        Assert.Equal(1000, GameVar.GetCoins());
        Assert.Equal("1000", RunMag.moneyLabel.text);
        Assert.Equal(new[] { "Lv.2", "15 -> 20", "x400" }, new[] { Info.weaponLevelLabel.text, Info.attackLabel.text, Info.coinLabel.text });

        // The panel is held before the equip tap, so its deactivation can be checked once the UI
        // is back in GameRunUI.
        WeaponInfoUI info = Info;
        Tap("UI Root/WeaponInfo(Clone)/EquipBtn");
        Assert.Equal(UIState.GameRunUI, Ui.currentState);
        Assert.False(info.gameObject.activeSelf);
        Assert.Equal(WID.Hammer_ID, Wd.selectWeapon);
        Assert.Equal("3(Clone)", PlayerPrefs.GetString("weaponStoreSprite1"));
        Assert.Equal("Bg2", GameObject.Find("WeaponCircle").transform.parent.name);

        // A weapon made only by combining is not bought here.
        TapIcon("45");
        // Buying the combine-only weapon only shows a tip: weapon 2066 stays locked and coins stay
        // at 1000.
        Tap("UI Root/WeaponInfo(Clone)/Btn");
        Assert.Equal("Can not combine in the mission.", Tip);
        Assert.True(Ui.tipsUI.activeSelf);
        Assert.False(WeaponVar.WeaponIsUnlock(2066));
        Assert.Equal(1000, GameVar.GetCoins());

        // The arrow closes the shop; NGUI then runs the handler it was re-bound to in the same click, which lowers the bar.
        Tap("UI Root/GameRunUI/ArrowBtn");
        // -37 is below the y 49 the bar had before the shop opened, which is how the second
        // handler's lowering shows.
        Assert.Equal(new Vector3(0, -37, 0), bar.localPosition);
        Assert.False(RunMag.openWeaponShop);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheViewButtonSwitchesToFirstPersonAndBackIsSavedAndPutsTheGunAway()
    {
        // Both keys are stored before Build, so they are already present when the scene starts.
        PlayerPrefs.SetInt("firstGet", 1);
        PlayerPrefs.SetString("weaponStoreSprite0", "43");
        // Shop is included because it is what binds the First_Person button; the gun prefab 2043
        // is registered beside it.
        Build(2, s => { WeaponPrefabs.Arm(s); WeaponPrefabs.Gun<GunAKControl>(2043); Shop(s); });
        // One step is enough for showMode to get its starting sprite.
        Engine.Step();
        Assert.Equal("disanshijiao", RunMag.showMode.spriteName);

        Tap("UI Root/GameRunUI/First_Person");
        Assert.Equal(WeaponOperateMode.First_Person, WeaponVar.operateMode);
        Assert.Equal("diyishijiao", RunMag.showMode.spriteName);
        Assert.Equal(1, PlayerPrefs.GetInt("changeOperateMode"));
        Assert.IsType<WeaponAKState<Weapon>>(WeaponState);
        // The gun is held here so that the second tap's effect on this same object can be checked.
        Transform gun = UnityEngine.Object.FindObjectOfType<GunAKControl>().transform;
        Assert.Equal("GunPos", gun.parent.name);

        Tap("UI Root/GameRunUI/First_Person");
        Assert.Equal(WeaponOperateMode.Commond, WeaponVar.operateMode);
        Assert.Equal("disanshijiao", RunMag.showMode.spriteName);
        Assert.IsType<NullWeaponState<Weapon>>(WeaponState);
        Assert.False(gun.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // The HUD's prop buttons (count or gem price) and the unique skill's two prefabs: the arrows the swords follow
    // (UI colliders on layer 12) and the skill rig (joints, six discs on layer 14, four swords, gun slots, slider, UFO).
    static void Skill(int scene)
    {
        ThrownAndSummonedWeaponPrefabs.Arm(scene);
        WeaponPrefabs.Gun<GunAKControl>(2043);
        // BottomScrollView gets a widget; the one-shot test expects it to be hidden while the
        // skill runs.
        RunUi.transform.Find("BottomScrollView").gameObject.A<UIWidget>();
        GameObject right = RunUi.transform.Find("RightContent").gameObject;
        var ps = right.A<PropShow>();
        // Builds one prop button and returns its count label, found under Icon. It hands back the
        // Gem sprite through the out parameter, which the callers point straight at PropShow's
        // fields.
        UILabel Prop(string name, EventDelegate.Callback cb, out UISprite gem)
        {
            GameObject b = Btn(right, name, cb).gameObject;
            b.A<UIButtonScale>();
            gem = W<UISprite>(b, "Gem");
            return W<UILabel>(W<UISprite>(b, "Icon").gameObject, "Label");
        }
        ps.oneshotLabel = Prop("OneShot", ps.OneShotClick, out ps.hiGemSpr);
        ps.overtimeLabel = Prop("OverTime", ps.OverTimeClick, out ps.timeGemSpr);
        RunMag.skillUIPre = Prefab("SkillUI", g =>
        {
            foreach (string d in new[] { "Left", "Right", "Top", "Down" })
            {
                GameObject a = N(d, g, 12);
                a.transform.localPosition = new Vector3(0, 0, 1);
                a.A<BoxCollider>().size = new Vector3(4, 4, 1);
            }
        });
        RunMag.uniqueSkillPre = Prefab("UniqueSkill", g =>
        {
            var u = g.A<UniqueSkill>();
            // Each limb is an object with a Rigidbody and a SpringJoint, named as given.
            Transform J(string n) { GameObject j = N(n, g); j.A<Rigidbody>(); j.A<SpringJoint>(); return j.transform; }
            u.bindJoint = N("BindJoint", g).transform;
            u.l_Foot = J("LFoot"); u.r_Foot = J("RFoot"); u.l_hand = J("LHand"); u.r_hand = J("RHand"); u.root = J("Root"); u.head = J("Head");
            u.flyCutter = Enumerable.Range(0, 6).Select(i =>
            {
                GameObject d = N("Disc" + i, g, 14);
                // Six discs one unit apart along x, from -2.5 at i = 0 to 2.5 at i = 5, at y 1.5
                // and z 1. They start inactive, and the one-shot test expects the skill to turn
                // them on.
                d.transform.localPosition = new Vector3(i - 2.5f, 1.5f, 1);
                d.A<SphereCollider>().radius = 0.3f;
                d.A<FlyCutterControl>();
                d.SetActive(false);
                return d;
            }).ToArray();
            u.swords = Enumerable.Range(0, 4).Select(i => { GameObject w = N("Sword" + i, g); w.A<ShotSwordControl>(); w.SetActive(false); return w.transform; }).ToArray();
            // The four entries stay null here; the one-shot test reads each entry's gameObject
            // after the skill starts, so it expects them filled by then.
            u.swordsDir = new Transform[4];
            u.allGun = N("AllGun", g).transform;
            // Eleven gun slots 0.3 apart, x from 0 at i = 0 to 3.0 at i = 10, at y 2; the one-shot
            // test expects the AK at slot 0.
            for (int i = 0; i < 11; i++) N("Slot" + i, u.allGun.gameObject).transform.localPosition = new Vector3(i * 0.3f, 2, 0);
            GameObject slider = N("Slider", g);
            slider.SetActive(false);
            F(u, "slider", slider.transform);
            // The UFO clone's Beam child is what the one-shot test expects to turn active.
            u.UFOPre = Prefab("UFO", ufo => N("Beam", ufo));
        });
    }

    // A finger put on a world point (seen through `cam`) and slid by `by` pixels.
    internal static void Swipe(Camera cam, Vector3 world, Vector2 from, Vector2 by)
    {
        // The world point is projected to the screen, its depth is dropped by the Vector2
        // conversion, and it is offset by `from` before the finger goes down.
        Vector2 p = (Vector2)cam.WorldToScreenPoint(world) + from;
        // Began, Moved and Ended each get their own step, so every phase is seen in a separate
        // frame; Moved carries `by` as its delta.
        Input.SetTouches(new Touch { position = p, phase = TouchPhase.Began });
        Engine.Step();
        Input.SetTouches(new Touch { position = p + by, phase = TouchPhase.Moved, deltaPosition = by });
        Engine.Step();
        Input.SetTouches(new Touch { position = p + by, phase = TouchPhase.Ended });
        Engine.Step(2);
    }

    [Fact]
    public void TheOneShotSkillRunsDiscsSwordsGunsAndTheUfoThenWinsTheLevel()
    {
        // A stored count of 1, which the label check below expects to see.
        PlayerPrefs.SetInt("OneShot", 1);
        Build(2, Skill);
        Engine.Run(1f);
        // The timer text is kept to show that it does not move during the skill; it is compared
        // again after the gun taps.
        string clock = Run.timeShowLabel.text;
        PropShow props = RunUi.GetComponentInChildren<PropShow>();
        Assert.Equal("1", props.oneshotLabel.text);
        Tap("UI Root/GameRunUI/RightContent/OneShot");
        Assert.True(GameVar.UniqueSkillMode);
        Assert.Equal(0, PlayerPrefs.GetInt("OneShot"));
        // With the count spent, the label turns from 1 to the x10 form.
        Assert.Equal("x10", props.oneshotLabel.text);
        Assert.False(props.gameObject.activeSelf);
        Assert.False(RunUi.transform.Find("BottomScrollView").gameObject.activeSelf);
        UniqueSkill skill = UnityEngine.Object.FindObjectOfType<UniqueSkill>();

        foreach (GameObject disc in skill.flyCutter)
        {
            Assert.True(disc.activeSelf);
            // Each disc is swiped by (60, 40) px from its own screen point; a hit disc is expected
            // to leave layer 14 for layer 0.
            Swipe(Camera.main, disc.transform.position, Vector2.zero, new Vector2(60, 40));
            Assert.Equal(0, disc.layer);
        }
        Engine.Run(1f);
        Assert.All(skill.flyCutter, d => Assert.False(d.activeSelf));

        Camera ui = Ui.myUICam;
        for (int i = 0; i < 4; i++)
        {
            Assert.True(skill.swordsDir[i].gameObject.activeSelf);
            // On the UI camera the finger starts 100 px left of each arrow and slides 200 px
            // right, across it; the sword is then expected under the scene Root.
            Swipe(ui, skill.swordsDir[i].position, new Vector2(-100, 0), new Vector2(200, 0));
            Assert.Equal(Root.transform, skill.swords[i].parent);
        }
        Engine.Step();
        // After one more step the AK is expected to sit at the first AllGun slot.
        Transform slot = skill.allGun.GetChild(0);
        Transform ak = UnityEngine.Object.FindObjectOfType<GunAKControl>().transform;
        Assert.Equal(slot.position, ak.position);
        for (int i = 0; i < 3; i++)
        {
            // Three separate Began touches, each given three steps, are expected to make the combo
            // label read 3 followed by a newline.
            Input.SetTouches(new Touch { position = new Vector2(640, 360), phase = TouchPhase.Began });
            Engine.Step(3);
        }
        Assert.Equal("3\n", GameObject.Find("Combo/comboLabel").GetComponent<UILabel>().text);
        Assert.Equal(clock, Run.timeShowLabel.text);

        // Ten seconds later the gun is off and the UFO clone exists. Its beam shows at +2 s, and
        // at +4 s the UFO is gone, skill mode has ended, the level is won and the drops screen is
        // open.
        Engine.Run(10f);
        Assert.False(ak.gameObject.activeSelf);
        GameObject ufo = GameObject.Find("UFO(Clone)");
        Engine.Run(2f);
        Assert.True(ufo.transform.Find("Beam").gameObject.activeSelf);
        Engine.Run(2f);
        Assert.False(ufo.activeSelf);
        Assert.False(GameVar.UniqueSkillMode);
        Assert.True(GameWinUIManage.winTheGame);
        Assert.Equal(UIState.Drops, Ui.currentState);
        Assert.Equal(1, PlayerPrefs.GetInt("KillCount"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OverTimeBuysThirtySecondsWithGems_ThenWithNoGemsLeftTheOneShotOpensTheShop()
    {
        Build(2, Skill);
        Engine.Run(1f);
        // int.Parse throws unless the timer label is a whole number.
        int clock = int.Parse(Run.timeShowLabel.text);
        // Click without Run: the 30 s are added at once and gems end at 0. This test stores no
        // OneShot count, so the one-shot below has nothing to pay with.
        Click("UI Root/GameRunUI/RightContent/OverTime");
        Assert.Equal((clock + 30).ToString(), Run.timeShowLabel.text);
        Assert.Equal(0, GameVar.GetGems());
        Assert.Equal("0", RunMag.gemsLabel.text);

        // With nothing to pay, the one-shot opens the money shop instead of starting the skill,
        // and gems stay at 0.
        Tap("UI Root/GameRunUI/RightContent/OneShot");
        Assert.False(GameVar.UniqueSkillMode);
        Assert.Equal(UIState.MoneyShopUI, Ui.currentState);
        Assert.True(GameObject.Find("MoneyShop(Clone)").activeInHierarchy);
        Assert.Equal(0, GameVar.GetGems());
        // Opened once, its Back returns to the battle.
        Click("MoneyShop(Clone)/BackBtn");
        Assert.Equal(UIState.GameRunUI, Ui.currentState);
        Assert.Empty(Engine.Errors);
    }

    // The map's arcade button, then the battle scene the load brings up (scene 3).
    [Fact]
    public void EndlessModeStartsWithoutEnergy_RenewsAndPaysForEachBossAndEndsOnlyOnDeath()
    {
        GameVar.SetUnlockedNum(5);
        // Energy is set to 0, and the checks after the start expect it to still be 0.
        GameVar.SetEnergy(0);
        GameVar.SetCurrentTime(DateTime.Now.Ticks);
        LevelMap m = LevelMapScene.Build();
        LevelMapScene.Panels(m);
        // Two steps let the map panels start before the endless button is clicked.
        Engine.Step(2);
        Assert.True(UICamera.Click(m.gsl.endlessBtn.gameObject));
        Engine.Run(1f);
        Assert.Equal(UIState.EndlessUI, m.usl.currentState);
        Assert.True(UICamera.Click(GameObject.Find("EndlessMode(Clone)/Sence1Bg")));
        Engine.Step(3);
        // The loads recorded on m are expected to be 2, 0 and 3, in that order.
        Assert.Equal(new[] { 2, 0, 3 }, m.loads);
        Assert.True(GameVar.inEndlessMode);
        Assert.Equal(1, PlayerPrefs.GetInt("unlockEndlessMode"));
        Assert.Equal(0f, GameVar.GetEnergy());

        // Registering the object makes Resources.Load return it under that name; Register also
        // takes a GameObject out of the scene and keeps it as an asset.
        Build(1, s => { GameObject r = N("T_fuhuomoxing"); r.A<Animation>(); Resources.Register("T_fuhuomoxing", r); });
        Engine.Run(2f);
        Assert.Equal("90", Run.timeShowLabel.text);
        // Boss health is truncated to int before the reward check: a boss health of 262.7 becomes
        // 262, and the kill pays 262 / 5 = 52 coins.
        int boss = (int)GameVar.bossHealthy, coins = GameVar.GetCoins();
        // Life is zeroed and LIFE_IS_CHANGE is dispatched directly, and the reward is expected
        // within the next 3.5 s.
        GameVar.ChangeLife(-GameVar.GetLife());
        DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0, null);
        Engine.Run(3.5f);
        Assert.Equal(coins + boss / 5, GameVar.GetCoins());
        Engine.Run(2f);
        // The next boss is expected within 2 s, with health from 50 up to one below level 8005's
        // boss_energy, and that health is also its life; the player's life is 125.
        Assert.InRange(GameVar.bossHealthy, 50, ReadConfigTable.GameLevelInfoDict[8005].boss_energy - 1);
        Assert.Equal(GameVar.bossHealthy, GameVar.GetLife());
        Assert.Equal(125, GameVar.GetMyLife());
        Assert.Equal(1, PlayerPrefs.GetInt("KillCount"));
        // The kill is counted but no win screen appears, so the endless run goes on.
        Assert.False(GameWinUIManage.winTheGame);
        Assert.Null(GameObject.Find("GameWin(Clone)"));

        // Runs at most 1200 half-second slices, 600 s of game time, and stops as soon as the game
        // is lost.
        for (int i = 0; i < 1200 && !GameLoseUIManage.gamelose; i++) Engine.Run(0.5f);
        Assert.True(GameLoseUIManage.gamelose);
        Assert.Equal("90", Run.timeShowLabel.text);
        Assert.Equal(UIState.GameLoseUI, Ui.currentState);
        Assert.Empty(Engine.Errors);
    }
}
