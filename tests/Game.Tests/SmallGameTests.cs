/*
 * Covers the mini-games. The menu test builds the level map and clicks through the SGame panel.
 * The archery, face slap and FPS tests build a battle scene with that mode's prefs flag set, so
 * the level starts in it. Result supplies the SmallGameAccount popup prefab. TimeUp runs out the
 * round and stores the opened popup in the static result, so it must come before any result check.
 * Scene loads are read from m.loads or Loaded as lists of level indexes, such as {3, 0, 2} after
 * Ok.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static BattleScene;

// The mini-games menu, archery, face slap, FPS and the result screen.
public class SmallGameTests : GameTest
{
    static PublicSenceData Sd { get { return Cam.GetComponent<PublicSenceData>(); } }
    /// <summary>
    /// The FSM state of entity 1, cast to Weapon.
    /// </summary>
    static State<Weapon> WeaponState { get { return ((Weapon)EntityManager.Instance().GetGameEntityByID(1)).GetFSM().GetCurrentState(); } }
    static State<Player> BossState { get { return ExecuteEnter.Instance.GetCurrentState(); } }
    /// <summary>
    /// Labels are looked up under RunUi by relative path.
    /// </summary>
    static string Label(string path) { return RunUi.transform.Find(path).GetComponent<UILabel>().text; }
    /// <summary>
    /// Filled by TimeUp and kept across tests until the next TimeUp.
    /// </summary>
    static SmallGameAccount result;

    // The result popup (UIManageScene.sGamePre): reward icon and count, six prize slots, Ok and Menu.
    static void Result(int scene)
    {
        Ui.sGamePre = Prefab("SGameAccount", g =>
        {
            var a = g.A<SmallGameAccount>();
            a.myTweenScale = g.A<TweenScale>();
            GameObject bg = N("Bg", g);
            a.bg = bg.transform;
            a.coinLabel = W<UILabel>(bg, "Count"); a.reward = W<UISprite>(bg, "Reward");
            // Six prize sprites, Prize0 to Prize5, all under Bg.
            a.props = Enumerable.Range(0, 6).Select(i => W<UISprite>(bg, "Prize" + i)).ToArray();
            Btn(bg, "OkBtn", a.OkBtn); Btn(bg, "MenuBtn", a.MenuBtn);
        });
    }

    // Runs out the minute; the result popup opens.
    static void TimeUp()
    {
        // One minute of game time ends the round; the popup's background must be showing.
        Engine.Run(60f);
        Assert.Equal(UIState.SgameAccount, Ui.currentState);
        result = UiRoot.GetComponentInChildren<SmallGameAccount>();
        Assert.True(result.bg.gameObject.activeInHierarchy);
    }

    [Fact]
    public void TheMenuShowsPlaysLeftAndCooldownsAndLaunchesAGameWithoutEnergy()
    {
        // Setup: two games unlocked, no energy, plays reset. Offsets of -1 and -3 on the second
        // and third games make the labels read 3, 2 and 0 plays left. The second game was played
        // 100 s ago, so it is still cooling down and shows a timer; the third has none left and
        // its timer is hidden.
        GameVar.SetUnlockedNum(2);
        GameVar.SetEnergy(0);
        GameVar.SetCurrentTime(DateTime.Now.Ticks);
        PlayerPrefs.SetInt("firstEnterSgame", 1);
        GameVar.ResetSGameRemains();
        GameVar.SetSgameRemains(1, -1);
        GameVar.SetSgameRemains(2, -3);
        PlayerPrefs.SetString("smallGameFacetime", (DateTime.Now.Ticks - 100 * TimeSpan.TicksPerSecond).ToString());
        LevelMap m = LevelMapScene.Build();
        LevelMapScene.Panels(m);
        Engine.Step(2);
        Assert.True(UICamera.Click(m.gsl.specialBtn.gameObject));
        Engine.Run(1f);
        SGameUI s = GameObject.Find("SGame(Clone)").GetComponent<SGameUI>();
        Assert.Equal(UIState.SgameUI, m.usl.currentState);
        Assert.Equal(new[] { "3 times left today", "2 times left today", "0 times left today" },
            new[] { s.firstRemainLable.text, s.secondRemainLable.text, s.thirdRemainLable.text });
        Assert.Equal(new[] { true, false, false }, new[] { s.firstSceneBtn.isEnabled, s.secondSceneBtn.isEnabled, s.thirdSceneBtn.isEnabled });
        Assert.Equal("03:19", s.secondTimeLable.text);
        Assert.False(s.thirdTimeLable.gameObject.activeSelf);

        // No plays left (or cooling down): the button does nothing.
        Assert.True(UICamera.Click(s.thirdSceneBtn.gameObject));
        Assert.True(UICamera.Click(s.secondSceneBtn.gameObject));
        Engine.Step(3);
        // The map's own load of 2 is the only one: neither locked button started a game.
        Assert.Equal(new[] { 2 }, m.loads);

        Assert.True(UICamera.Click(s.firstSceneBtn.gameObject));
        Engine.Step(3);
        // Launching archery loads 0 and then 3. It marks smallGameArchery, takes a play (3 to 2),
        // stamps the start time within a second and leaves energy at 0.
        Assert.Equal(new[] { 2, 0, 3 }, m.loads);
        Assert.Equal(1, PlayerPrefs.GetInt("smallGameArchery"));
        Assert.Equal(2, GameVar.GetSgameRemains(0));
        Assert.InRange(DateTime.Now.Ticks - long.Parse(PlayerPrefs.GetString("smallGameArcherytime")), 0, TimeSpan.TicksPerSecond);
        Assert.Equal(0f, GameVar.GetEnergy());
        Assert.Empty(Engine.Errors);
    }

    // Also the result and its Ok button.
    [Fact]
    public void ArcheryPaysForEachArrowThatHitsAndAfterAMinuteTheResultShowsTheCoins_OkGoesToTheMap()
    {
        // The mode flag is set before Build so the scene opens in archery.
        PlayerPrefs.SetInt("smallGameArchery", 1);
        Build(1, s =>
        {
            ThrownAndSummonedWeaponPrefabs.Arm(s);
            ThrownAndSummonedWeaponPrefabs.Bow();
            Result(s);
        });
        Engine.Step();
        Assert.True(ExecuteEnter.inSmallGameMode);
        Assert.Equal(WeaponOperateMode.First_Person, WeaponVar.operateMode);
        Assert.IsType<BowArrowState<Weapon>>(WeaponState);
        Assert.IsType<PlayerWalkState<Player>>(BossState);
        Assert.Equal("59", Run.timeShowLabel.text);
        Assert.False(RunUi.transform.Find("BottomScrollView").gameObject.activeSelf);

        Arrow arrow = UnityEngine.Object.FindObjectOfType<Arrow>();
        // Holding the button 0.6 s draws the bow; releasing it detaches the arrow, leaving it with
        // no parent.
        Input.SetMouseButton(0, true);
        Engine.Run(0.6f);
        Input.SetMouseButton(0, false);
        Engine.Step();
        Assert.Null(arrow.transform.parent);
        // One arrow in spine2 counts a hit and pays 10 coins, 1500 to 1510, while the boss keeps
        // walking.
        arrow.SendMessage("OnTriggerEnter", Sd.spine2.collider);
        Assert.Equal(1, GameVar.SGameHitCount);
        Assert.Equal("10", Label("SmallGameShow/CoinCount/Label"));
        Assert.Equal(1510, GameVar.GetCoins());
        Assert.IsType<PlayerWalkState<Player>>(BossState);

        // After the minute, the popup shows the 10 coins with the coin icon. Ok loads 3, 0 and 2,
        // and the 1510 coins are saved.
        TimeUp();
        Assert.Equal("10", result.coinLabel.text);
        Assert.Equal("ui_img_denglu_11", result.reward.spriteName);
        Assert.True(UICamera.Click(result.transform.Find("Bg/OkBtn").gameObject));
        Engine.Step(3);
        Assert.Equal(new List<int> { 3, 0, 2 }, Loaded);
        Assert.Equal(1510, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Empty(Engine.Errors);
    }

    static void Finger(TouchPhase phase, float dx = 0)
    {
        // One touch at (640 + dx, 360) with a horizontal delta of dx. Each call steps one frame so
        // the game reads that phase before the next.
        Input.SetTouches(new Touch { position = new Vector2(640 + dx, 360), phase = phase, deltaPosition = new Vector2(dx, 0) });
        Engine.Step();
    }

    // Also the experience result and its Menu button.
    [Fact]
    public void SwipesSlapAlternateCheeksAndCountAndTheResultPaysExperience_MenuGoesToTheMap()
    {
        PlayerPrefs.SetInt("smallGameFace", 1);
        Build(2, Result);
        Engine.Step();
        Assert.True(ExecuteEnter.inSGameFace);
        Assert.IsType<PlayerFaceHitState<Player>>(BossState);
        Animation face = Sd.player_animation;

        // A +10 swipe slaps the left cheek for a count of 1. A second +10 swipe a second later, on
        // the same side, is not counted; -10 slaps the right cheek for 2.
        Finger(TouchPhase.Began);
        Finger(TouchPhase.Moved, 10);
        Assert.True(face.IsPlaying("facehit_L"));
        Assert.Equal("1", Label("SmallGameShow/bg/Label"));
        Engine.Run(1f);
        Finger(TouchPhase.Moved, 10);
        Assert.Equal(1, GameVar.SGameHitCount);
        Finger(TouchPhase.Moved, -10);
        Assert.True(face.IsPlaying("facehit_R"));
        Assert.Equal("2", Label("SmallGameShow/bg/Label"));
        Finger(TouchPhase.Ended);

        TimeUp();
        // The face game pays experience: "200" shown with the exp icon.
        Assert.Equal("200", result.coinLabel.text);
        Assert.Equal("exp", result.reward.spriteName);
        Assert.Equal(3f, GameVar.GetLevels(), 3); // the 200 exp shown, credited once
        Assert.True(UICamera.Click(result.transform.Find("Bg/MenuBtn").gameObject));
        Engine.Step(3);
        // Menu loads 4, 0 and 2, a different path from Ok's 3, 0, 2.
        Assert.Equal(new List<int> { 4, 0, 2 }, Loaded);
        Assert.Empty(Engine.Errors);
    }

    // The FPS range: ThirdSGame on the scene's SGamePos with four lanes (Start1-4 to end1-4), the runner
    // asset (SPlayer: face and body meshes, a hit bone tagged root), the crosshair's four bars, the HUD
    // counter's prize icons and the flying prize ("UIPrefab/Drops").
    static void Range(int scene)
    {
        WeaponPrefabs.Arm(scene);
        WeaponPrefabs.Gun<GunAKControl>(2043);
        Result(scene);
        GameObject range = Exec.GetComponent<ExecuteEnter>().sGamePos.gameObject;
        // Made inactive before ThirdSGame is added, so in Unity its Awake waits until the range is
        // activated, after the lanes below exist.
        range.SetActive(false);
        range.A<ThirdSGame>();
        for (int i = 1; i <= 4; i++)
        {
            // Lane i runs from x=-5 to x=5 at z = i - 2, so the four lanes lie at z -1, 0, 1 and
            // 2.
            N("Start" + i, range).transform.position = new Vector3(-5, 0, i - 2);
            N("end" + i, range).transform.position = new Vector3(5, 0, i - 2);
        }
        GameObject runner = N("SPlayer");
        runner.A<Animation>();
        W<SkinnedMeshRenderer>(runner, "lian"); W<SkinnedMeshRenderer>(runner, "shenti");
        N("Bip001", runner, 9, "root").A<BoxCollider>();
        Resources.Register("SPlayer", runner);
        var bars = Ui.gunShotFlag.A<ShotStarUIManage>();
        bars.topTweenPos = W<TweenPosition>(Ui.gunShotFlag, "Top"); bars.bottomTweenPos = W<TweenPosition>(Ui.gunShotFlag, "Bottom");
        bars.leftTweenPos = W<TweenPosition>(Ui.gunShotFlag, "Left"); bars.rightTweenPos = W<TweenPosition>(Ui.gunShotFlag, "Right");
        // Every crosshair bar's object also gets a UISprite.
        foreach (TweenPosition t in Ui.gunShotFlag.GetComponentsInChildren<TweenPosition>()) t.gameObject.A<UISprite>();
        // Six gift icons, Gift0 to Gift5, on the FPS HUD counter.
        RunMag.sGamePre.A<SgameUIMange>().gifts = Enumerable.Range(0, 6).Select(i => W<UISprite>(RunMag.sGamePre, "Gift" + i)).ToArray();
        GameObject drop = N("Drops");
        drop.A<UISprite>(); drop.A<Drops>();
        Resources.Register("UIPrefab/Drops", drop);
    }

    [Fact]
    public void ShootingARunnerDownWinsAPrizeOrCoinsAndTheResultListsThePrizes()
    {
        ThirdSGame.runOver = false; // the range was last left while its runners were out
        PlayerPrefs.SetInt("smallGameFPS", 1);
        Build(3, Range);
        Engine.Step(2);
        Assert.True(ExecuteEnter.inSGameFPS);
        Assert.False(Boss.activeSelf);
        Assert.IsType<WeaponAKState<Weapon>>(WeaponState);
        SGamePlayer target = UnityEngine.Object.FindObjectsOfType<SGamePlayer>().First(p => p.gameObject.activeSelf);
        Assert.True(target.GetPlayerLife() >= 5);
        // props sums the counts of prop ids 1001 to 1033 (33 ids), so a won prop shows as exactly
        // one more.
        int coins = GameVar.GetCoins(), props = Enumerable.Range(1001, 33).Sum(PropVar.GetPropNum);

        Collider bone = target.transform.Find("Bip001").collider;
        Input.SetMouseButton(0, true);
        // Holds fire for at most 500 frames. Rockets found before each step that are still active
        // after it are sent into the hit bone, until the runner's life reaches 0.
        for (int i = 0; i < 500 && target.GetPlayerLife() > 0; i++)
        {
            Rocket[] shots = UnityEngine.Object.FindObjectsOfType<Rocket>();
            Engine.Step();
            foreach (Rocket r in shots) if (r.gameObject.activeInHierarchy) r.SendMessage("OnTriggerEnter", bone);
        }
        Input.SetMouseButton(0, false);
        Engine.Step();
        Assert.Equal(0, target.GetPlayerLife());
        Assert.Single(ThirdSGame.GiftIDs);
        // A gift id of -1 means the prize was 100 coins; any other id is one prop. Either way the
        // HUD's Gift0 icon shows.
        bool coin = ThirdSGame.GiftIDs[0] == -1;
        Assert.Equal(coin ? coins + 100 : coins, GameVar.GetCoins());
        Assert.Equal(coin ? props : props + 1, Enumerable.Range(1001, 33).Sum(PropVar.GetPropNum));
        Assert.True(RunUi.transform.Find("SGameFps/Gift0").gameObject.activeSelf);

        TimeUp();
        // The popup lists the one item. Slot 0 shows the coin sprite or the prop's configured
        // image, and slot 1 stays hidden.
        Assert.Equal("Item * 1", result.coinLabel.text);
        Assert.Equal(coin ? "ui_img_denglu_11" : ReadConfigTable.PropInfoDict[ThirdSGame.GiftIDs[0]].img, result.props[0].spriteName);
        Assert.False(result.props[1].gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
