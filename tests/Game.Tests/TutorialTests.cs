/*
 * Checks the level map's guide panels and the battle guide panel by building each scene, driving
 * it with UI clicks, keys and touches, and reading the guide's objects, static flags and saved
 * PlayerPrefs. Map tests go through Open, which sets how many levels are unlocked, builds the map
 * and finds the GuideUI clone with its Second panel; Text reads that panel's label. A guide that
 * leads on is checked by comparing m.loads with the expected sequence. Battle tests build through
 * B.Build and attach the panel with BattleGuide from the build hook. Each test ends with
 * Engine.Errors empty.
 */
using System;
using UnityEngine;
using Xunit;
using static LevelMapScene;
using B = BattleScene;

// The level map's first-run guides and the battle guides.
public class TutorialTests : GameTest
{
    LevelMap m;
    /// <summary>
    /// Reset by each Open; second stays null when the map opens with no guide.
    /// </summary>
    Transform guide, second;

    void Open(int unlocked)
    {
        // Set before Build, since the unlocked count picks which guide the map opens with.
        GameVar.SetUnlockedNum(unlocked);
        m = Build();
        // Two steps let the guide clone be created before it is looked up.
        Engine.Step(2);
        guide = m.root.transform.Find("GuideUI(Clone)");
        // Guarded so a map without a guide still opens, as the mini-games test needs.
        second = guide ? guide.Find("Second") : null;
    }

    /// <summary>
    /// Returns whether UICamera reports the click, so tests can assert that it landed.
    /// </summary>
    static bool Click(Component c) { return UICamera.Click(c.gameObject); }
    /// <summary>
    /// Throws when second is null, so read it only once the second panel exists.
    /// </summary>
    string Text { get { return second.Find("Bg/Sprite/Label").GetComponent<UILabel>().text; } }

    [Fact]
    public void FirstRunGuideLeadsToTheFirstLevelAndIsSavedOnceItIsPicked()
    {
        // GuideIndex 0 with one unlocked level gives the first-run panel.
        PlayerPrefs.SetInt("GuideIndex", 0);
        Open(1);
        Assert.True(guide.Find("First").gameObject.activeSelf);
        Assert.False(second.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("juese(Clone)"));
        // Escape held for two steps records one load, 2, while the first panel is up.
        Input.SetKey(KeyCode.Escape, true);
        Engine.Step(2);
        Input.SetKey(KeyCode.Escape, false);
        Assert.Equal(new[] { 2 }, m.loads);

        // OK swaps to the second panel, removes the "juese" clone, locks the level scroll view and
        // does not yet save GuideIndex.
        Assert.True(Click(guide.Find("First/OkBtn")));
        Engine.Step();
        Assert.False(guide.Find("First").gameObject.activeSelf);
        Assert.True(second.gameObject.activeSelf);
        Assert.Null(GameObject.Find("juese(Clone)"));
        Assert.False(m.guide.levelScrollView.enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("GuideIndex"));

        // Picking level 1 saves GuideIndex 1, hides the panel's background and sets firstGuide.
        m.Pick(1);
        Assert.Equal(1, PlayerPrefs.GetInt("GuideIndex"));
        Assert.False(second.Find("Bg").gameObject.activeSelf);
        Assert.True(GameGuideManage.firstGuide);
        // Go clears firstGuide within three steps and records loads 0 then 3.
        Assert.True(Click(m.Btn("MissionUI/MainMission/GoBtn")));
        Engine.Step(3);
        Assert.False(GameGuideManage.firstGuide);
        Assert.Equal(new[] { 2, 0, 3 }, m.loads);
        Assert.Empty(Engine.Errors);
    }

    // Also the way to the fitting room.
    [Fact]
    public void FittingRoomGuidePointsAtTheButtonAndEndsWhenTheRoomIsEntered()
    {
        // Three unlocked levels start the fitting-room guide.
        Open(3);
        Assert.True(GameGuideManage.InGuide);
        Assert.StartsWith("In Fitting Room", Text);
        Vector3 hand = second.Find("Bg/Sprite/Touch").position, btn = m.gsl.fittingBtn.transform.position;
        // The hand sits 0.12 left of the button, checked to 3 decimals.
        Assert.Equal(btn.x - 0.12f, hand.x, 3);
        // Entering saves FitRoomGuide and records loads 0 then 7.
        Assert.True(Click(m.gsl.fittingBtn));
        Engine.Step(3);
        Assert.Equal(1, PlayerPrefs.GetInt("FitRoomGuide"));
        Assert.Equal(new[] { 2, 0, 7 }, m.loads);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void OutOfEnergyGuidePointsAtArcadeModeAndEndsWhenItIsOpened()
    {
        GameVar.SetEnergy(0);
        GameVar.SetCurrentTime(DateTime.Now.Ticks);
        Open(5);
        Panels(m);
        // The guide is saved as soon as it shows, before any click, and no unlock panel opens over
        // it.
        Assert.Equal(1, PlayerPrefs.GetInt("recoverEnergyGuide"));
        Assert.True(second.gameObject.activeSelf);
        Assert.Equal("Try to use Arcade mode to earn gold when exhausted!", Text);
        Assert.Null(m.root.transform.Find("UnlockFunc(Clone)"));
        // Opening Arcade mode hides the panel and switches the map's UI state to EndlessUI.
        Assert.True(Click(m.gsl.endlessBtn));
        Engine.Step(2);
        Assert.False(second.gameObject.activeSelf);
        Assert.Equal(UIState.EndlessUI, m.usl.currentState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MiniGamesGuideShowsOnTheFirstOpenAndIsSaved()
    {
        // ThirdGuideUI 1 with two levels: no guide panel at open.
        PlayerPrefs.SetInt("ThirdGuideUI", 1);
        Open(2);
        Panels(m);
        Assert.Null(guide);
        Assert.True(Click(m.gsl.specialBtn));
        Engine.Step(2);
        // The special button creates the guide afterwards, so second is looked up again.
        second = m.root.transform.Find("GuideUI(Clone)/Second");
        Assert.True(second.gameObject.activeSelf);
        Assert.StartsWith("Each training can be carried out three times a day", Text);
        // Showing it saves sGameGuide and sets touchSgame; picking Archery clears the flag and
        // records loads 0 then 3.
        Assert.Equal(1, PlayerPrefs.GetInt("sGameGuide"));
        Assert.True(GameGuideManage.touchSgame);
        Assert.True(Click(GameObject.Find("SGame(Clone)").transform.Find("Archery")));
        Engine.Step(3);
        Assert.False(GameGuideManage.touchSgame);
        Assert.Equal(new[] { 2, 0, 3 }, m.loads);
        Assert.Empty(Engine.Errors);
    }

    // The battle guide panel (UIManageScene.guideUI) with what it moves, over the scene's shop, bar and view button
    // (BattleBarTests.Shop); bar slots are drag items, as in the scene.
    static ThirdGuideUI BattleGuide(int scene)
    {
        // The shop, bar and view button come first; the slot loop below needs the bar.
        BattleBarTests.Shop(scene);
        GameObject g = B.N("ThirdGuide", B.UiRoot);
        var t = g.AddComponent<ThirdGuideUI>();
        t.descLabel = B.W<UILabel>(g, "Desc");
        t.bg = B.N("Bg", g); t.bottom = B.N("Bottom", g); t.top = B.N("Top", g);
        t.touch = B.N("Touch", g).transform;
        Tw<TweenPosition>(t.touch.gameObject);
        t.weaponShopCover = B.N("Cover", g); t.touchDir = B.N("TouchDir", g); t.noAttack = B.N("NoAttack", g);
        t.shopTop = B.N("ShopTop", g); B.N("Right", t.shopTop);
        // The unlock prefab carries UnlockGameFunc with an Icon sprite, which the first-person
        // test reads.
        t.unlockFuncPre = B.Prefab("UnlockFunc", p => p.AddComponent<UnlockGameFunc>().funcSprite = B.W<UISprite>(p, "Icon"));
        // Registered on the scene's UI manager as its guide panel.
        B.Ui.guideUI = t;
        // Every bar slot becomes a drag item, so the guide has a drag component it can switch off.
        foreach (Transform slot in B.RunUi.transform.Find("BottomScrollView/WeaponBar/Grid")) slot.gameObject.AddComponent<ExampleDragDropItem>();
        return t;
    }

    /// <summary>
    /// Clicks a path under UI Root, then runs one second so panels can open.
    /// </summary>
    static void Tap(string path) { B.Click("UI Root/" + path); Engine.Run(1f); }

    [Fact]
    public void FirstLevelGuideTakesThePlayerFromTheWeaponBarThroughTheShopToAThrowAndIsSaved()
    {
        ThirdGuideUI t = null;
        // t is assigned inside the build hook, where BattleGuide gets the scene number.
        B.Build(1, s => { WeaponPrefabs.Arm(s); ThrownAndSummonedWeaponPrefabs.Blade(2012); t = BattleGuide(s); });
        // 0.6 s after building, the guide runs with the shop top hidden.
        Engine.Run(0.6f);
        Assert.True(ThirdGuideUI.inGuide);
        Assert.False(t.shopTop.activeSelf);
        GameObject bar17 = GameObject.Find("Grid/17");
        // Slot 17 cannot be dragged, and the hand sits 0.1 right of it.
        Assert.False(bar17.GetComponent<ExampleDragDropItem>().enabled);
        Assert.Equal(bar17.transform.position.x + 0.1f, t.transform.Find("Touch").position.x, 3);

        Tap("GameRunUI/BottomScrollView/WeaponBar/Grid/17");
        Assert.StartsWith("Look, Here is our weapon column.", t.descLabel.text);
        // Taking 60% of life makes the guide ask for the + button and show noAttack after one
        // step.
        GameVar.ChangeLife(-GameVar.GetLife() * 0.6f);
        Engine.Step();
        Assert.Equal("Tap on the \" + \" button", t.descLabel.text);
        Assert.True(t.noAttack.activeSelf);

        // The shop opens on its first tab, where Darts must be for the guide to point at it.
        Tap("GameRunUI/BottomScrollView/WeaponBar/ShopBtn");
        Assert.Equal("Let's buy a new weapon. Tap on \"Darts\"", t.descLabel.text);
        GameObject darts = GameObject.Find("58");
        // The Darts entry cannot scroll-drag while it is the target.
        Assert.False(darts.GetComponent<UIDragScrollView>().enabled);
        Assert.True(UICamera.Click(darts));
        Engine.Run(1f);
        // Close does not leave WeaponInfoUI, and ThirdGuideUI is still 0.
        Tap("WeaponInfo(Clone)/CloseBtn");
        Assert.Equal(UIState.WeaponInfoUI, B.Ui.currentState);
        Assert.Equal(0, PlayerPrefs.GetInt("ThirdGuideUI"));
        // Buying unlocks 2012 and saves ThirdGuideUI 1; equipping then selects the fly cutter.
        Tap("WeaponInfo(Clone)/Btn");
        Assert.True(WeaponVar.WeaponIsUnlock(2012));
        Assert.Equal(1, PlayerPrefs.GetInt("ThirdGuideUI"));
        Tap("WeaponInfo(Clone)/EquipBtn");
        Assert.Equal(PublicWeaponData.WeaponID.FlyCutter_ID, B.Cam.GetComponent<PublicWeaponData>().selectWeapon);
        // The arrow button shows the swipe hint while the guide stays on.
        Tap("GameRunUI/ArrowBtn");
        Assert.True(t.touchDir.activeSelf);
        Assert.True(ThirdGuideUI.inGuide);

        // A swipe on the wall ends the guide and hides it; ThirdGuideUI stays 1.
        BattleBarTests.Swipe(Camera.main, new Vector3(2, 1.3f, 0), Vector2.zero, new Vector2(40, 0));
        Assert.False(ThirdGuideUI.inGuide);
        Assert.False(t.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("ThirdGuideUI"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FirstPersonGuideOnLevelTwoUnlocksTheViewAndEndsWhenThePlayerSwitchesToIt()
    {
        // Unlock level 1 beforehand; building scene 2 raises gameUnlockFunc to 2.
        GameVar.SetUnlockFunc(1);
        ThirdGuideUI t = null;
        B.Build(2, s => { WeaponPrefabs.Arm(s); WeaponPrefabs.Gun<GunGreenBlackControl>(2048); t = BattleGuide(s); });
        // After two steps the first-person guide runs, the unlock panel shows "diyishijiao", the
        // UI state is FunUnlock and the green-black gun is selected.
        Engine.Step(2);
        Assert.True(ThirdGuideUI.inFirstPersonGuide);
        Assert.Equal(2, PlayerPrefs.GetInt("gameUnlockFunc"));
        Assert.Equal("diyishijiao", t.GetComponentInChildren<UnlockGameFunc>().funcSprite.spriteName);
        Assert.Equal(UIState.FunUnlock, B.Ui.currentState);
        Assert.Equal("Some weapons have more than one mode. Let’s try FPS mode!", t.descLabel.text);
        Assert.Equal(PublicWeaponData.WeaponID.GreenBlackGun_id, B.Cam.GetComponent<PublicWeaponData>().selectWeapon);
        // The hand sits 0.15 below the First_Person button.
        Assert.Equal(GameObject.Find("GameRunUI/First_Person").transform.position.y - 0.15f, t.transform.Find("Touch").position.y, 3);

        // Switching to first person saves FirstPersonGuide, ends and hides the guide and sets the
        // operate mode.
        B.Click("UI Root/GameRunUI/First_Person");
        Engine.Step(2);
        Assert.Equal(1, PlayerPrefs.GetInt("FirstPersonGuide"));
        Assert.False(ThirdGuideUI.inFirstPersonGuide);
        Assert.False(t.gameObject.activeSelf);
        Assert.Equal(WeaponOperateMode.First_Person, WeaponVar.operateMode);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WeaponGuideShowsOnceForEachWeaponAndViewAndIsSavedWhenTheWeaponIsUsed()
    {
        PlayerPrefs.SetInt("firstGet", 1);
        PlayerPrefs.SetString("weaponStoreSprite0", "43");
        // Icon 43 in slot 0 with the AK 2043 in scene 3.
        B.Build(3, s => { WeaponPrefabs.Arm(s); WeaponPrefabs.Gun<GunAKControl>(2043); });
        Engine.Step();
        GuideManage g = B.Cam.GetComponent<PublicSenceData>().guideMagScp;
        // Before any use the touch hint and the "tap and hold" tip show, and no command-mode guide
        // is recorded for 2043.
        Assert.True(g.touch.gameObject.activeSelf);
        Assert.Equal("tap and hold", B.Ui.tipsUI.GetComponentInChildren<UILabel>().text);
        Assert.False(GuideManage.HasGuide(WeaponOperateMode.Commond, 2043));

        // Only a Began touch and the mouse position are set, no mouse button; one second of
        // holding counts as use.
        Vector3 s = Camera.main.WorldToScreenPoint(new Vector3(1.5f, 0, 1.5f));
        Input.SetMousePosition(s);
        Input.SetTouches(new Touch { position = s, phase = TouchPhase.Began });
        Engine.Run(1);
        // The saved key is "thirdGuide" plus the AK's index in weaponIDArr.
        int slot = Array.IndexOf(WeaponVar.weaponIDArr, PublicWeaponData.WeaponID.AK_id);
        Assert.Equal(1, PlayerPrefs.GetInt("thirdGuide" + slot));
        // Only the command-mode guide is marked; the first-person one for the same weapon is still
        // unmarked.
        Assert.True(GuideManage.HasGuide(WeaponOperateMode.Commond, 2043));
        Assert.False(GuideManage.HasGuide(WeaponOperateMode.First_Person, 2043));
        Assert.False(g.touch.gameObject.activeSelf);
        Assert.False(B.Ui.tipsUI.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
