/*
 * Builds the level-map scene (index 2) in code so tests can drive its managers. Build installs a
 * scene loader that records each requested index in LevelMap.loads, makes a LoadingSceneMag object
 * for index 0, runs Make for index 2 and then hands the index to onLoad. Make assembles the UI
 * Root tree while it is inactive, wiring each manager's fields to objects, tweens and buttons made
 * by the Child, Add, Button and Tw helpers, and activates the root last. Panels adds two more
 * registered prefabs afterwards, and LevelMap gives tests the created managers plus helpers to
 * find a button or pick a level.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// Scene 2 (level map) as the scene holds it, under "UI Root" (the map widget made first, so its Start runs before the root's); Build() runs the Awakes and follows loads (0 = loader), callers add panels/prefab fields, then Engine.Step() runs the Starts.
public class LevelMap
{
    /// <summary>
    /// These and the manager fields below stay null until the loader receives index 2 and Make
    /// fills them in.
    /// </summary>
    public GameObject root, widget, bottom;
    public UIManageSelectLevel usl;
    public SelectLevelSenceManage slsm;
    public GameSelectLevelUIMag gsl;
    public TopContainerUIManage top;
    public GameGuideManage guide;
    public GameMissionUIMag mission;
    public GameMainMissionUIMag brief;
    public UIPool pool;
    /// <summary>
    /// Each index the loader installed by Build receives, in call order, including the 2 that Build
    /// requests itself.
    /// </summary>
    public readonly List<int> loads = new List<int>();
    /// <summary>
    /// Called for every index after that scene's objects have been made, so a caller can add to the
    /// scene before the engine steps.
    /// </summary>
    public Action<int> onLoad;

    /// <summary>
    /// The path is relative to UI Root, for example "BottomContainer/GameBtn" for the button Make
    /// adds under the bottom container.
    /// </summary>
    public UIButton Btn(string path) { return root.transform.Find(path).GetComponent<UIButton>(); }

    /// <summary>
    /// Pick(3) clicks each SelectLevelItem under the widget whose LevelNum label reads "3"; if none
    /// matches, nothing is clicked but the half second still runs.
    /// </summary>
    public void Pick(int level)
    {
        foreach (SelectLevelItem i in widget.GetComponentsInChildren<SelectLevelItem>())
            if (i.transform.Find("LevelNum").GetComponent<UILabel>().text == level.ToString()) UICamera.Click(i.gameObject);
        // Advances the engine half a second so what the click starts has run before the caller
        // checks.
        Engine.Run(0.5f);
    }
}

public static class LevelMapScene
{
    public static LevelMap Build()
    {
        var m = new LevelMap();
        // Only a missing key is set, so a test that stored its own GuideIndex before Build keeps
        // it.
        if (!PlayerPrefs.HasKey("GuideIndex")) PlayerPrefs.SetInt("GuideIndex", 1);
        // Clears the private static firstLoad of LoadingSceneMag by reflection, so every loading
        // object made below starts with it false; GetField returns null if the field is absent,
        // and the call then throws.
        typeof(LoadingSceneMag).GetField("firstLoad", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        // Replaces any loader set earlier; indices other than 0 and 2 are only recorded and passed
        // on.
        Application.SceneLoader = i =>
        {
            m.loads.Add(i);
            // Each load of index 0 makes a new Loading object; earlier ones are not removed here.
            if (i == 0) new GameObject("Loading").AddComponent<LoadingSceneMag>();
            else if (i == 2) Make(m);
            m.onLoad?.Invoke(i);
        };
        // Goes straight to scene 2 rather than through the loading scene.
        Application.LoadLevel(2);
        return m;
    }

    static void Make(LevelMap m)
    {
        // Reuses the existing sound manager if one is already set, so repeated builds make no
        // second one.
        Sound();
        m.widget = new GameObject("SelectLevelUIWidget");
        m.root = new GameObject("UI Root");
        // Kept inactive until the end of Make, so every component below has its fields assigned
        // before the root is activated.
        m.root.SetActive(false);
        m.slsm = m.root.AddComponent<SelectLevelSenceManage>();
        var u = m.usl = m.root.AddComponent<UIManageSelectLevel>();
        m.pool = Add<UIPool>(m.root, "UIPool");
        // Passed and current level items get their own item component types; the next-level prefab
        // is a bare registered object.
        m.pool.levelPassPre = LevelItem("PassItem", typeof(PassLevelItem));
        m.pool.levelCurPre = LevelItem("CurrItem", typeof(CurrrentLevelItem));
        m.pool.levelNextPre = Prefab("UnlockItem");
        Add<MissionManage>(m.root, "MissionManage");

        GameObject topGo = Child(m.root, "TopContainer");
        var t = m.top = topGo.AddComponent<TopContainerUIManage>();
        t.moneyLabel = Add<UILabel>(Child(topGo, "MoneyCountBack"), "MoneyLabel");
        t.gemLabel = Add<UILabel>(Child(topGo, "StoneCountBack"), "StoneLabel");
        t.energySprite = Add<UISprite>(topGo, "Energy");
        t.energyFullLabel = Add<UILabel>(topGo, "EnergyFull");
        t.energyCountLabel = Add<UILabel>(topGo, "EnergyCount");
        t.energyTimeLabel = Add<UILabel>(topGo, "EnergyTime");
        t.levelLabel = Add<UILabel>(topGo, "Level");
        t.levelSprite = Add<UISprite>(topGo, "LevelBar");
        // Both fields point at the same UIManageSelectLevel.
        t._myUIManage = t.uiManage = u;
        // Set looks the field up whether it is public or not; each tween sits on its label's own
        // object.
        Set(t, "coinTweenScale", Tw<TweenScale>(t.moneyLabel.gameObject));
        Set(t, "gemTweenScale", Tw<TweenScale>(t.gemLabel.gameObject));
        u._gameTopUI = t;

        // Passing false keeps the widget's local position when it moves under the root.
        m.widget.transform.SetParent(m.root.transform, false);
        m.bottom = Child(m.root, "BottomContainer");
        m.bottom.AddComponent<BottomContainerManage>().uiManage = u;
        var g = m.gsl = m.widget.AddComponent<GameSelectLevelUIMag>();
        g.myAlpha = Tw<TweenAlpha>(m.widget);
        g.myPos = Tw<TweenPosition>(m.widget);
        g.bottomContainerTweenPos = Tw<TweenPosition>(m.bottom);
        g.TopContainerTweenPos = Tw<TweenPosition>(topGo);
        GameObject sv = Child(m.widget, "Scroll View");
        sv.AddComponent<UIPanel>();
        sv.AddComponent<UIScrollView>();
        sv.transform.localPosition = new Vector3(0, 7, 0);
        GameObject grid = Child(sv, "Grid");
        grid.AddComponent<UIGrid>();
        // Two BigLevel children, Big0 and Big1; the guide below takes the first of them.
        for (int i = 0; i < 2; i++) Child(grid, "Big" + i).AddComponent<BigLevel>();
        // The count label is its own EnergyNum object, while the time label is shared with the top
        // container.
        g.energyCountLabel = Add<UILabel>(topGo, "EnergyNum");
        g.energyTimeLabel = t.energyTimeLabel;
        g.uiManage = u;
        g.specialBtn = Button(m.bottom, "GameBtn", g.SwitchToSGameUI);
        g.fittingBtn = Button(m.bottom, "FittingRoom", g.SwitchToFitRoom);
        g.lotteryBtn = Button(m.bottom, "Lottery", g.SwitchToLotteryUI);
        g.levelBtn = Button(m.bottom, "LevelAward", g.SwitchToLevelRewardUI);
        g.endlessBtn = Button(m.bottom, "EndlessMode", g.SwitchToEndlessMode);
        // Five light objects, Light0 to Light4, all under the bottom container.
        g.lights = new GameObject[5];
        for (int i = 0; i < 5; i++) g.lights[i] = Child(m.bottom, "Light" + i);
        // The Back button is wired but not kept in any field.
        Button(m.widget, "Back", g.BackBtn);
        u._selectLevelUI = m.widget;
        u._selectLevelBottomUI = m.bottom;

        // The reward popup the lottery and the combine screen show.
        GameObject wl = Child(m.root, "WinLotteryUI");
        var w = u.winLotteryUI = wl.AddComponent<WinLotteryUIManage>();
        w.myTweenPos = Tw<TweenPosition>(wl);
        w.uiManage = u;
        w.propSprite = Add<UISprite>(wl, "Prop");
        w.weaponNameLabel = Add<UILabel>(wl, "Name");
        Button(wl, "CloseBtn", w.CloseWinLotteryUI);
        Button(wl, "MenuBtn", w.OpenMenuUI);

        GameObject mi = Child(m.root, "MissionUI");
        var mis = m.mission = mi.AddComponent<GameMissionUIMag>();
        mis.myAlpha = Tw<TweenAlpha>(mi);
        mis.myScale = Tw<TweenScale>(mi);
        mis.myTweenPosition = Tw<TweenPosition>(mi);
        mis.missionAlpha = Tw<TweenAlpha>(mi);
        mis.missionNum = Add<UILabel>(mi, "MissionNum");
        mis.backGround = Child(mi, "Bg").transform;
        mis.uiManage = u;
        GameObject br = Child(mi, "MainMission");
        var b = m.brief = br.AddComponent<GameMainMissionUIMag>();
        b.myAlpha = Tw<TweenAlpha>(br);
        b.timeLimit = Add<UILabel>(br, "TimeLimit");
        b.coinLabel = Add<UILabel>(br, "Coin");
        b.expLabel = Add<UILabel>(br, "Exp");
        b.firstDrop = Add<UISprite>(br, "Drop1"); b.secondDrop = Add<UISprite>(br, "Drop2"); b.thirdDrop = Add<UISprite>(br, "Drop3");
        b.firstStar = Add<UISprite>(br, "Star1"); b.secondStar = Add<UISprite>(br, "Star2"); b.thirdStar = Add<UISprite>(br, "Star3");
        b.firstScore = Add<UILabel>(br, "Score1"); b.secondScore = Add<UILabel>(br, "Score2"); b.thirdScore = Add<UILabel>(br, "Score3");
        Button(br, "GoBtn", b.GoBtn);
        Button(br, "CloseBtn", b.CloseMainMissionUI);
        u._missionUI = mi;

        // Made through Prefab, so it is registered as a resource and is not parented under the
        // root.
        GameObject re = Prefab("RecoverEnergy");
        re.AddComponent<UIWidget>();
        var rec = re.AddComponent<RecoverEnergyUI>();
        rec.bg = Child(re, "Bg").transform;
        rec.myTweenScale = Tw<TweenScale>(re);
        Button(re, "BuyBtn", rec.RecoverPlayerEnergy);
        Button(re, "CloseBtn", rec.CloseRecoverEnergyUI);
        u.revEnergyUI = re;
        GameObject un = Prefab("UnlockFunc");
        var ugf = un.AddComponent<UnlockGameFunc>();
        ugf.funcSprite = Add<UISprite>(un, "Icon");
        Button(un, "CloseBtn", ugf.CloseUnlockGameFunc);
        u.unlockFuncPre = un;
        GameObject tip = Child(m.root, "Tips");
        tip.AddComponent<Tips>();
        Add<UILabel>(tip, "Label");
        // Hidden from the start.
        tip.SetActive(false);
        u.tipsUI = tip;
        u.coinGemsEffect = Child(m.root, "CoinGemsEffect").AddComponent<CoinGemsEffect>();

        GameObject gg = Child(m.root, "GameGuide");
        GameObject gp = Prefab("GuideUI");
        // GameGuideUI sits on First but holds both halves of the guide prefab.
        GameObject first = Child(gp, "First"), second = Child(gp, "Second");
        var gui = first.AddComponent<GameGuideUI>();
        gui.first = first; gui.second = second;
        Button(first, "OkBtn", gui.FirstGuideClick);
        Add<UILabel>(Child(Child(second, "Bg"), "Sprite"), "Label");
        // Bg/Sprite resolves to the objects the previous line made, so Touch ends up beside the
        // Label.
        Child(second.transform.Find("Bg/Sprite").gameObject, "Touch");
        Child(second, "Right"); Child(second, "Top"); Add<UIWidget>(second, "bottom");
        var gm = gg.AddComponent<GameGuideManage>();
        gm.guideUIPre = gp;
        gm.uiRoot = m.root.transform;
        gm.levelScrollView = sv.AddComponent<UIDragScrollView>();
        // Child 0 of the grid is Big0 from the loop above.
        gm.firstBigLevel = grid.transform.GetChild(0);
        m.guide = gm;
        m.root.SetActive(true);
    }

    /// <summary>
    /// Adds the SGame and EndlessMode panels as registered prefabs and assigns them to the
    /// select-level manager; it reads m.usl, so scene 2 must already have been made.
    /// </summary>
    public static void Panels(LevelMap m)
    {
        GameObject p = Prefab("SGame");
        p.AddComponent<UIWidget>();
        var s = p.AddComponent<SGameUI>();
        s.myTweenScale = Tw<TweenScale>(p);
        s.bg = Child(p, "Bg").transform;
        s.firstSceneBtn = Button(p, "Archery", s.SwitchToSmallGame);
        s.secondSceneBtn = Button(p, "Face", s.SwitchToSGameFace);
        s.thirdSceneBtn = Button(p, "FPS", s.SwitchToSGameFPS);
        // Each scene button gets Time and Remain label children of its own.
        s.firstTimeLable = Add<UILabel>(s.firstSceneBtn.gameObject, "Time"); s.firstRemainLable = Add<UILabel>(s.firstSceneBtn.gameObject, "Remain");
        s.secondTimeLable = Add<UILabel>(s.secondSceneBtn.gameObject, "Time"); s.secondRemainLable = Add<UILabel>(s.secondSceneBtn.gameObject, "Remain");
        s.thirdTimeLable = Add<UILabel>(s.thirdSceneBtn.gameObject, "Time"); s.thirdRemainLable = Add<UILabel>(s.thirdSceneBtn.gameObject, "Remain");
        Button(p, "CloseBtn", s.CloseSGameUI);
        m.usl.sGamePre = p;
        GameObject e = Prefab("EndlessMode");
        e.AddComponent<UIWidget>();
        var em = e.AddComponent<EndlessModeUI>();
        em.myTweenScale = Tw<TweenScale>(e);
        em.bg = Child(e, "Bg").transform;
        // Four buttons, Sence1Bg to Sence4Bg, all call the same SwitchToScene.
        for (int i = 1; i <= 4; i++) Button(e, "Sence" + i + "Bg", em.SwitchToScene);
        Button(e, "CloseBtn", em.CloseEndlessModeUI);
        m.usl.endModePre = e;
    }

    /// <summary>
    /// Shape of a level item: sprite, button, the given item component, a LevelNum label that Pick
    /// reads, and three star sprites whose fillAmount starts at 0.
    /// </summary>
    static GameObject LevelItem(string name, Type item)
    {
        GameObject p = Prefab(name);
        p.AddComponent<UISprite>();
        p.AddComponent<UIButton>();
        p.AddComponent(item);
        Add<UILabel>(p, "LevelNum");
        GameObject stars = Child(p, "StarManage");
        foreach (string s in new[] { "Left", "Middle", "Right" }) Add<UISprite>(stars, s).fillAmount = 0;
        return p;
    }

    /// <summary>
    /// Returns SoundManage.Instance when it is set and builds nothing; otherwise makes a
    /// SoundManage with five audio sources and a single clip.
    /// </summary>
    public static SoundManage Sound()
    {
        if (SoundManage.Instance) return SoundManage.Instance;
        var go = new GameObject("SoundManage");
        var s = go.AddComponent<SoundManage>();
        s.myAudio = go.AddComponent<AudioSource>(); s.shortAudio = go.AddComponent<AudioSource>();
        s.longAudio = go.AddComponent<AudioSource>(); s.carAudio = go.AddComponent<AudioSource>();
        s.bgAudio = go.AddComponent<AudioSource>();
        s.clips = new[] { new AudioClip() };
        return s;
    }

    /// <summary>
    /// The object is created at the scene's top level and registered under "test-prefab/" plus its
    /// name, for example "test-prefab/GuideUI".
    /// </summary>
    public static GameObject Prefab(string name)
    {
        var go = new GameObject(name);
        Resources.Register("test-prefab/" + name, go);
        return go;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        // Passing false keeps the child's local position, rotation and scale as they are.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    public static T Add<T>(GameObject parent, string name) where T : Component { return Child(parent, name).AddComponent<T>(); }

    /// <summary>
    /// A null callback gives a button with no click handler.
    /// </summary>
    public static UIButton Button(GameObject parent, string name, EventDelegate.Callback onClick)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<UISprite>();
        var b = go.AddComponent<UIButton>();
        if (onClick != null) b.onClick.Add(new EventDelegate(onClick));
        return b;
    }

    public static T Tw<T>(GameObject go) where T : UITweener
    {
        T t = go.AddComponent<T>();
        // Disabled so the tween does not play until the code under test starts it.
        t.enabled = false;
        return t;
    }

    public static void Set(object o, string field, object v)
    {
        // GetField returns null for an unknown name, and SetValue then throws, so a mistyped field
        // name fails the test at once.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, v);
    }
}
