/*
 * Drives battle scenes built with ThrownAndSummonedWeaponPrefabs through simulated input and
 * checks how each thrown, placed or summoned weapon moves, hits the boss and is put away. Each
 * test goes through Level, which writes the bar prefs, builds the scene and steps once. Input then
 * comes from Touch and Release, Tap, DragIcon or touches set by hand. Hits are made by sending
 * OnTriggerEnter, OnCollisionEnter or OnJointBreak straight to the component, so a damage check
 * compares GameVar.playerCurrentLife just before and after that call. State read across steps is
 * static (the FSM of entity 1, GameVar, PlayerPrefs, weapon class flags), and each test ends with
 * Engine.Errors empty.
 */
using System;
using UnityEngine;
using Xunit;
using static BattleScene;

// Throwables, bows, flying blades, traps, vehicles, tornado, aerolite and thunder, force awakening and scene
// hazards, in battle scenes 3-6.
public class ThrownAndSummonedWeaponTests : GameTest
{
    /// <summary>
    /// Looked up from Cam on every read rather than cached, so it follows whatever scene Cam
    /// belongs to.
    /// </summary>
    static PublicSenceData Sd { get { return Cam.GetComponent<PublicSenceData>(); } }
    /// <summary>
    /// Current FSM state of the entity with ID 1, read fresh each time; the cast assumes that
    /// entity is a Weapon, and tests check its type with Assert.IsType to see which weapon mode is
    /// running.
    /// </summary>
    static State<Weapon> WeaponState { get { return ((Weapon)EntityManager.Instance().GetGameEntityByID(1)).GetFSM().GetCurrentState(); } }

    // Level `level` with the weapon whose bar icon is `img` alone on the bar (WeaponBarManage.Start selects it).
    static void Level(int level, string img, Action<int> more = null)
    {
        // Both prefs are written before Build so the bar set up in the new scene finds `img` in
        // slot 0.
        PlayerPrefs.SetInt("firstGet", 1);
        PlayerPrefs.SetString("weaponStoreSprite0", img);
        // Arm runs first, so the extra setup in `more` can rely on the weapon part of the scene;
        // `more` may be null.
        Build(level, s => { ThrownAndSummonedWeaponPrefabs.Arm(s); more?.Invoke(s); });
        // One step lets the scene's Start methods run before the test reads the weapon state.
        Engine.Step();
    }

    // A finger (and the mouse) put down at a world point; it stays held until Release.
    static void Touch(Vector3 world)
    {
        // The same screen point feeds both the mouse and the touch, so code reading either input
        // sees one press.
        Vector3 s = Camera.main.WorldToScreenPoint(world);
        Input.SetMousePosition(s);
        Input.SetMouseButton(0, true);
        // Only a Began touch is set; the button stays down across later steps until Release.
        Input.SetTouches(new Touch { position = s, phase = TouchPhase.Began });
    }
    static void Release()
    {
        Input.SetMouseButton(0, false);
        // Ends the touch at Input.mousePosition, the last point given to SetMousePosition.
        Input.SetTouches(new Touch { position = Input.mousePosition, phase = TouchPhase.Ended });
    }

    [Fact]
    public void AFireBottleThrownAtTheWallFliesToTheHeadAndBurns()
    {
        // Scene 2 with throwable 2033 behind bar icon 33.
        Level(2, "33", s => ThrownAndSummonedWeaponPrefabs.Throwable(2033));
        // Held at a point on the wall; after one second the weapon is in its throw-create state.
        Touch(new Vector3(2, 1, 0));
        Engine.Run(1);
        Assert.IsType<ThrowWeaponCreateState<Weapon>>(WeaponState);
        // The throw sets the player's smooth-attack duration to 0.6 s.
        Assert.Equal(0.6f, PlayerSmothAtkState<Player>.duration);
        var bottle = UnityEngine.Object.FindObjectOfType<ThrowWeaponFireBottle>();
        // After one second the bottle is within 0.2 of the boss's head and the static count of
        // live bottles is 1.
        Assert.True(Vector3.Distance(bottle.transform.position, Sd.head.position) < 0.2f);
        Assert.Equal(1, ThrowWeaponFireBottle.FireBottleNum);

        float life = GameVar.playerCurrentLife;
        // Sent directly with the head's collider, so the hit does not wait for physics.
        bottle.SendMessage("OnTriggerEnter", Sd.head.collider);
        Assert.Equal(life - 50, GameVar.playerCurrentLife); // the attack (50) is taken once
        Assert.Equal(50f, bottle.Damage);
        // The hit puts the boss in its in-attack state, deactivates the bottle and drops the live
        // count back to 0.
        Assert.IsType<PlayerInAttackState<Player>>(ExecuteEnter.Instance.GetCurrentState());
        Assert.False(bottle.gameObject.activeSelf);
        Assert.Equal(0, ThrowWeaponFireBottle.FireBottleNum);
        // Releasing and running two more seconds checks that nothing logs an error once the bottle
        // is gone.
        Release();
        Engine.Run(2);
        Assert.Empty(Engine.Errors);
    }

    // Steps until `t` is within reach of `target` (a shot flies at most 0.7 a frame here).
    static void Until(Transform t, Transform target)
    {
        // Stops as soon as the distance is 0.7 or less, or after 200 steps; at 0.7 a frame that
        // bounds the reach to 140 units.
        for (int i = 0; i < 200 && Vector3.Distance(t.position, target.position) > 0.7f; i++) Engine.Step();
        // Fails with both names in the message if the step limit ran out first.
        Assert.True(Vector3.Distance(t.position, target.position) <= 0.7f, t.name + " did not reach " + target.name);
    }

    [Fact]
    public void ABowHeldOnTheGroundShootsArrowsThatStickInTheBoss()
    {
        // Scene 3 with the bow behind bar icon 1.
        Level(3, "1", s => ThrownAndSummonedWeaponPrefabs.Bow());
        // A press on the ground; three steps later the bow state is current and the bow stands
        // exactly at NullWeaponState's static Hit.point.
        Touch(new Vector3(1.5f, 0, 1.5f));
        Engine.Step(3);
        Assert.IsType<BowArrowState<Weapon>>(WeaponState);
        Transform bow = UnityEngine.Object.FindObjectOfType<BowControl>().transform;
        Assert.Equal(NullWeaponState<Weapon>.Hit.point, bow.position);
        Arrow arrow = UnityEngine.Object.FindObjectOfType<Arrow>();
        // The first arrow waits under the "ArrowPos" transform.
        Assert.Equal("ArrowPos", arrow.transform.parent.name);

        Until(arrow.transform, Sd.spine2);
        float life = GameVar.playerCurrentLife;
        // A hit on spine2 costs 10 life; the arrow keeps a parent, now an object on layer 9, which
        // is how sticking in the boss shows.
        arrow.SendMessage("OnTriggerEnter", Sd.spine2.collider);
        Assert.Equal(life - 10, GameVar.playerCurrentLife);
        Assert.NotNull(arrow.transform.parent);
        Assert.Equal(9, arrow.transform.parent.gameObject.layer);
        // One more second of holding fires another arrow, so two exist.
        Engine.Run(1);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<Arrow>().Length);

        // Letting go returns the weapon to its null state and deactivates the bow.
        Release();
        Engine.Step(2);
        Assert.IsType<NullWeaponState<Weapon>>(WeaponState);
        Assert.False(bow.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASwipeOnTheWallThrowsADartThatSticksInTheBoss()
    {
        // Scene 4 with blade 2012 behind icon 58; the fly-cutter state is already current after
        // Level, with no touch.
        Level(4, "58", s => ThrownAndSummonedWeaponPrefabs.Blade(2012));
        Assert.IsType<FlyCutterState<Weapon>>(WeaponState);
        // A swipe built by hand: a Began touch at a wall point, then one step later a Moved touch
        // 40 pixels right with a matching deltaPosition; the mouse is not used.
        Vector3 s0 = Camera.main.WorldToScreenPoint(new Vector3(2, 1.3f, 0));
        Input.SetTouches(new Touch { position = s0, phase = TouchPhase.Began });
        Engine.Step();
        Input.SetTouches(new Touch { position = s0 + new Vector3(40, 0, 0), deltaPosition = new Vector2(40, 0), phase = TouchPhase.Moved });
        Engine.Step();
        FlyCutterControl dart = UnityEngine.Object.FindObjectOfType<FlyCutterControl>();
        // After the swipe the dart reports itself in flight.
        Assert.True(dart.InMove());

        Until(dart.transform, Sd.spine);
        float life = GameVar.playerCurrentLife;
        // A spine hit costs 20 life, stops the dart, leaves it under a layer 9 parent and puts the
        // boss in its smooth-attack state.
        dart.SendMessage("OnTriggerEnter", Sd.spine.collider);
        Assert.Equal(life - 20, GameVar.playerCurrentLife);
        Assert.False(dart.InMove());
        Assert.Equal(9, dart.transform.parent.gameObject.layer);
        Assert.IsType<PlayerSmothAtkState<Player>>(ExecuteEnter.Instance.GetCurrentState());
        Assert.Empty(Engine.Errors);
    }

    // Drags the bar icon `img` until it is over the world point `at` and lets it go on the drop surface.
    static void DragIcon(string img, Vector3 at)
    {
        // The icon is looked up by its full path under the bar grid.
        Transform icon = GameObject.Find("UI Root/GameRunUI/BottomScrollView/WeaponBar/Grid/" + img).transform;
        // World point to screen with the main camera, then screen to UI world with the UI camera,
        // so the offset is in the icon's own space.
        Vector3 ui = UICamera.currentCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(at));
        // The drag moves the icon by that offset and ends on the scene's drag-drop surface.
        UICamera.Drag(icon.gameObject, ui - icon.position, Ui.dragDropSurface);
    }

    [Fact]
    public void AChainsawDraggedFromTheBarOntoTheGroundCutsTheBossOncePerSecondForTenSeconds()
    {
        Level(4, "67", s => ThrownAndSummonedWeaponPrefabs.Saw());
        Engine.Run(1);
        // After one second with the saw selected, NullWeaponState.inTrapWall is set.
        Assert.True(NullWeaponState<Weapon>.inTrapWall);
        Transform icon = GameObject.Find("Grid/67").transform;
        // Kept to check that the icon snaps back to its slot after each drop.
        Vector3 slot = icon.localPosition;

        DragIcon("67", new Vector3(0, 30, -20)); // over the sky: nothing is placed
        Assert.Null(UnityEngine.Object.FindObjectOfType<SawControl>());
        // The icon is back in its slot even though nothing was placed.
        Assert.Equal(slot, icon.localPosition);

        DragIcon("67", new Vector3(1, 0, 1));
        SawControl saw = UnityEngine.Object.FindObjectOfType<SawControl>();
        // Dropped over ground point (1,0,1), the saw stands within 0.01 of it.
        Assert.True(Vector3.Distance(new Vector3(1, 0, 1), saw.transform.position) < 0.01f);
        Assert.Equal(slot, icon.localPosition);
        Engine.Step();
        float life = GameVar.playerCurrentLife;
        // Two trigger calls in the same step together take 80 life.
        saw.SendMessage("OnTriggerEnter", Sd.spine.collider);
        saw.SendMessage("OnTriggerEnter", Sd.spine.collider);
        Assert.Equal(life - 80, GameVar.playerCurrentLife);
        Engine.Run(1.1f);
        // After 1.1 s a third call takes another 80, leaving life 160 below the start.
        saw.SendMessage("OnTriggerEnter", Sd.spine.collider);
        Assert.Equal(life - 160, GameVar.playerCurrentLife);
        // Nine more seconds, past ten in all, and the saw is deactivated.
        Engine.Run(9);
        Assert.False(saw.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheUfoFiredFromTheRemoteLiftsTheBossThenFliesOff()
    {
        Level(5, "51", s => ThrownAndSummonedWeaponPrefabs.Ufo());
        Engine.Step();
        // After one more step the UFO weapon runs in its auto state, with its control panel under
        // "UFOPos".
        Assert.IsType<AutoState<Weapon>>(WeaponState);
        UFOControl ufo = UnityEngine.Object.FindObjectOfType<UFOControl>();
        Assert.Equal("UFOPos", ufo.ufoControlTrans.parent.name);

        // Pressing the panel's "right" child for two steps, then one second after release, starts
        // the attack with the UFO between 5.5 and 7.5 high.
        Touch(ufo.ufoControlTrans.Find("right").position);
        Engine.Step(2);
        Release();
        Engine.Run(1);
        Assert.True(UFOControl.StartAttack);
        Assert.InRange(ufo.transform.position.y, 5.5f, 7.5f);
        float life = GameVar.playerCurrentLife;
        // The effect hitting the spine costs 70 life and parents the boss to the effect, so the
        // boss moves with it.
        ufo.effect.SendMessage("OnTriggerEnter", Sd.spine.collider);
        Assert.Equal(life - 70, GameVar.playerCurrentLife);
        Assert.Equal(ufo.effect.transform, Boss.transform.parent);

        // Seven seconds later the boss is unparented; three more and the attack flag is cleared
        // and the effect hidden.
        Engine.Run(7);
        Assert.Null(Boss.transform.parent);
        Engine.Run(3);
        Assert.False(UFOControl.StartAttack);
        Assert.False(ufo.effect.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // A click (mouse and finger) above the boss, over no button.
    static void Tap()
    {
        // Three units above the boss root; stepping after both press and release gives each its
        // own frame.
        Touch(Sd.root.position + Vector3.up * 3);
        Engine.Step();
        Release();
        Engine.Step();
    }

    [Fact]
    public void ATornadoCalledByATapSpinsTheBossForSixSecondsThenThrowsIt()
    {
        Level(2, "61", s => ThrownAndSummonedWeaponPrefabs.Tornado());
        // The wind state is current straight after Level, with no tap needed.
        Assert.IsType<WeaponWindState<Weapon>>(WeaponState);
        Wind wind = UnityEngine.Object.FindObjectOfType<Wind>();
        // Before any tap the wind waits far off at (1000,1000,0).
        Assert.Equal(new Vector3(1000, 1000, 0), wind.transform.position);
        Tap();
        // A tap brings it beside the boss, 0.7 to 1 unit away in x, with its inner wind object
        // shown.
        Assert.InRange(Mathf.Abs(wind.transform.position.x - Boss.transform.position.x), 0.7f, 1f);
        Assert.True(wind.wind.gameObject.activeSelf);

        // Once the root touches it, the next step marks the boss as in wind, parents it to the
        // tornado and raises tornadoCount to 1.
        wind.SendMessage("OnTriggerEnter", Sd.root.collider);
        Engine.Step();
        Assert.True(GameVar.playerInWind);
        Assert.Equal(wind.transform, Boss.transform.parent);
        Assert.Equal(1, PlayerPrefs.GetInt("tornadoCount"));
        float life = GameVar.playerCurrentLife;
        // 6.1 s covers the spin: the boss is freed and unparented, has lost 90 life, and the inner
        // wind is hidden.
        Engine.Run(6.1f);
        Assert.False(GameVar.playerInWind);
        Assert.Null(Boss.transform.parent);
        Assert.Equal(life - 90, GameVar.playerCurrentLife);
        Assert.False(wind.wind.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnAeroliteCalledByATapFallsOnTheBoss()
    {
        // Scene 3 with the Sky prefab behind icon 59 gives the aerolite state.
        Level(3, "59", s => ThrownAndSummonedWeaponPrefabs.Sky());
        Assert.IsType<WeaponAeroliteState<Weapon>>(WeaponState);
        float life = GameVar.playerCurrentLife;
        Tap();
        // The tap spawns the meteor at the root's x and z, 12 high, and does no damage yet.
        GameObject meteor = GameObject.Find("T_yunshi(Clone)");
        Assert.Equal(new Vector3(Sd.root.position.x, 12, Sd.root.position.z), meteor.transform.position);
        Assert.Equal(life, GameVar.playerCurrentLife);
        // 1.5 s later it has landed: 80 life lost and the boss in its in-attack state.
        Engine.Run(1.5f);
        Assert.Equal(life - 80, GameVar.playerCurrentLife);
        Assert.IsType<PlayerInAttackState<Player>>(ExecuteEnter.Instance.GetCurrentState());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ThunderShowsAtMostTwoCloudsOverTheBoss()
    {
        // The same Sky prefab, but scene 4 and icon 12 give the thunder state.
        Level(4, "12", s => ThrownAndSummonedWeaponPrefabs.Sky());
        Assert.IsType<WeaponThunderState<Weapon>>(WeaponState);
        // Three taps leave only two clouds under ThunderParent, the second at the root's z, and
        // set the smooth-attack duration to 1.8 s.
        for (int i = 0; i < 3; i++) Tap();
        Transform parent = GameObject.Find("ThunderParent(Clone)").transform;
        Assert.Equal(2, parent.childCount);
        Assert.Equal(Sd.root.position.z, parent.GetChild(1).position.z);
        Assert.Equal(1.8f, PlayerSmothAtkState<Player>.duration);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheStreetsCarsMeteoritesAndCoverKnockTheBossAndAreCounted()
    {
        // Scene 3 with a throwable and the street hazards; 10.2 s lets exactly two cars appear.
        Level(3, "33", s => { ThrownAndSummonedWeaponPrefabs.Throwable(2033); ThrownAndSummonedWeaponPrefabs.Street(); });
        Engine.Run(10.2f);
        CarBase[] cars = UnityEngine.Object.FindObjectsOfType<CarBase>();
        Assert.Equal(2, cars.Length);
        // Spine then root in the same step; the asserts show a single recorded hit, with CarHit
        // set and the boss in its in-attack state.
        cars[0].SendMessage("OnCollisionEnter", new Collision { collider = Sd.spine.collider });
        cars[0].SendMessage("OnCollisionEnter", new Collision { collider = Sd.root.collider }); // within 1 s: one hit
        Assert.True(GameVar.CarHit);
        Assert.Equal(1, PlayerPrefs.GetInt("carHitCount"));
        Assert.IsType<PlayerInAttackState<Player>>(ExecuteEnter.Instance.GetCurrentState());

        MeteoriteControl meteor = UnityEngine.Object.FindObjectOfType<MeteoriteControl>();
        // The meteorite's circle shows until the hit; afterwards the meteorite is inactive, Find
        // no longer returns the circle, and meteoriteCount is 1.
        Assert.True(GameObject.Find("Meteorites/Circle").activeSelf);
        meteor.SendMessage("OnTriggerEnter", Sd.spine.collider);
        Assert.False(meteor.gameObject.activeSelf);
        Assert.Null(GameObject.Find("Meteorites/Circle"));
        Assert.Equal(1, PlayerPrefs.GetInt("meteoriteCount"));

        // The cover counts a root trigger in coverCount.
        GameObject.Find("Meteorites/Cover").SendMessage("OnTriggerEnter", Sd.root.collider);
        Assert.Equal(1, PlayerPrefs.GetInt("coverCount"));
        GameObject hydrant = GameObject.Find("Meteorites/Hydrant");
        // Breaking the hydrant's joint with force 100 spawns a "penshui" clone at the hydrant's
        // position.
        hydrant.SendMessage("OnJointBreak", 100f);
        Assert.Equal(hydrant.transform.position, GameObject.Find("penshui(Clone)").transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABossStandingOnARoofFallsOff()
    {
        // Scene 3 plus an active "Fall" object with PlayerFall; the boss is not in its in-attack
        // state at start.
        Level(3, "33", s => { ThrownAndSummonedWeaponPrefabs.Throwable(2033); GameObject f = N("Fall"); f.A<PlayerFall>(); f.SetActive(true); });
        Assert.IsNotType<PlayerInAttackState<Player>>(ExecuteEnter.Instance.GetCurrentState());
        Sd.root.position = new Vector3(0, 3, -6); // on the third roof of PlayerPosition.roofs, over the street
        // 0.3 s there is enough: the boss enters its in-attack state and its collider becomes a
        // trigger.
        Engine.Run(0.3f);
        Assert.IsType<PlayerInAttackState<Player>>(ExecuteEnter.Instance.GetCurrentState());
        Assert.True(Boss.collider.isTrigger);
        Assert.Empty(Engine.Errors);
    }

    // Force awakening. The scene's "BindJoint" (UniqueSkill): a bind point with a spring for each foot, hand and the head.
    static void Force(int scene)
    {
        RunUi.transform.Find("BottomScrollView").gameObject.A<UIWidget>();
        var u = Bind.A<UniqueSkill>();
        // Every limb joint is created under this "Spine" child of Bind.
        u.bindJoint = N("Spine", Bind).transform;
        // Each joint is a named child with a kinematic Rigidbody and a SpringJoint whose connected
        // body is left unset here; the test later finds each connected to the matching boss part.
        Transform J(string n) { GameObject j = N(n, u.bindJoint.gameObject); j.A<Rigidbody>().isKinematic = true; j.A<SpringJoint>(); return j.transform; }
        u.l_Foot = J("LFoot"); u.r_Foot = J("RFoot"); u.l_hand = J("LHand"); u.r_hand = J("RHand"); u.head = J("Head");
        // An empty list rather than null.
        u.flyCutter = new GameObject[0];
    }

    [Fact]
    public void ForceAwakeningHangsTheBossFromItsLimbsUntilAnotherWeaponIsPicked()
    {
        // A second bar weapon, icon 33 in slot 1, to pick later and leave force awakening.
        PlayerPrefs.SetString("weaponStoreSprite1", "33");
        // Force matches the Action<int> hook, so it runs after Arm while scene 3 is built.
        Level(3, "54", Force);
        float life = GameVar.playerCurrentLife;
        Assert.IsType<ForceAwakeState<Weapon>>(WeaponState);
        Assert.True(ForceAwakeState<Weapon>.inForceAwakeState);
        UniqueSkill u = Bind.GetComponent<UniqueSkill>();
        // Each spring ends on the matching boss rigidbody: left foot, right hand, head.
        Assert.Equal(Sd.l_foot.rigidbody, u.l_Foot.GetComponent<SpringJoint>().connectedBody);
        Assert.Equal(Sd.r_hand.rigidbody, u.r_hand.GetComponent<SpringJoint>().connectedBody);
        Assert.Equal(Sd.head.rigidbody, u.head.GetComponent<SpringJoint>().connectedBody);
        // The bind point sits 1 up (to 3 decimals) and the left-foot joint at local x -0.7.
        Assert.Equal(1f, u.bindJoint.localPosition.y, 3);
        Assert.Equal(-0.7f, u.l_Foot.localPosition.x);
        Assert.IsType<PlayerInAttackState<Player>>(ExecuteEnter.Instance.GetCurrentState());
        // First_Person is hidden while the bar stays shown.
        Assert.False(RunUi.transform.Find("First_Person").gameObject.activeSelf);
        Assert.True(RunUi.transform.Find("BottomScrollView").gameObject.activeSelf);
        Engine.Run(2);
        Assert.Equal(life, GameVar.playerCurrentLife); // nothing on this path hurts the boss

        // Clicking bar icon 33 ends the state: null weapon state, flag cleared, First_Person shown
        // again.
        Click("UI Root/GameRunUI/BottomScrollView/WeaponBar/Grid/33");
        Engine.Step();
        Assert.IsType<NullWeaponState<Weapon>>(WeaponState);
        Assert.False(ForceAwakeState<Weapon>.inForceAwakeState);
        Assert.True(RunUi.transform.Find("First_Person").gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}
