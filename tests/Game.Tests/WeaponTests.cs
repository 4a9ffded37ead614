using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static BattleScene;
using WID = PublicWeaponData.WeaponID;

// Selecting a weapon, guns, blades, blunt weapons and bombs.
public class WeaponTests : GameTest
{
    static PublicWeaponData Wd { get { return Cam.GetComponent<PublicWeaponData>(); } }
    static PublicSenceData Sd { get { return Cam.GetComponent<PublicSenceData>(); } }
    static State<Weapon> WeaponState { get { return ((Weapon)EntityManager.Instance().GetGameEntityByID(1)).GetFSM().GetCurrentState(); } }

    static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    static T[] FindAll<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType<T>(); }

    // A level with `img` (the weapon's bar icon) alone on the bar: WeaponBarManage.Start selects it.
    static void Level(string img, Action<int> more = null)
    {
        PlayerPrefs.SetInt("firstGet", 1);
        PlayerPrefs.SetString("weaponStoreSprite0", img);
        Build(2, s => { WeaponPrefabs.Arm(s); more?.Invoke(s); });
        Engine.Step();
    }

    // A finger put down on (and held at) a world point, as the touch screen and the mouse report it.
    static void Touch(Vector3 world, TouchPhase phase = TouchPhase.Began)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(world);
        Input.SetMousePosition(s);
        Input.SetTouches(new Touch { position = s, phase = phase });
    }

    // The bar keeps its saved slots (the first run seeds slot 1 with weapon 2048, "17", and selects it); a click on
    // an icon selects that weapon, circles its slot and readies the weapon state for its message.
    [Fact]
    public void PickingAWeaponOnTheBarSelectsItAndKeepsTheSlots()
    {
        PlayerPrefs.SetString("weaponStoreSprite2", "68");
        Build(2, WeaponPrefabs.Arm);
        Engine.Step();
        Assert.Equal(WID.GreenBlackGun_id, Wd.selectWeapon);

        Click("UI Root/GameRunUI/BottomScrollView/WeaponBar/Grid/68");
        Engine.Step();
        Assert.Equal(WID.Sword_id, Wd.selectWeapon);
        Assert.IsType<NullWeaponState<Weapon>>(WeaponState);
        Assert.Equal("Bg3", GameObject.Find("WeaponCircle").transform.parent.name);
        Assert.Equal(new[] { "17", "-1", "68", "-1" }, Enumerable.Range(0, 4).Select(i => PlayerPrefs.GetString("weaponStoreSprite" + i, "-1")));
        Assert.True(PlayerPrefs.GetInt(ReadConfigTable.WeaponInfoDict[2048].name) > 0);
        var map = NullWeaponState<Weapon>.Instance().weaponIDToMeg;
        Assert.All(WeaponVar.weaponIDArr, id => Assert.True(map.ContainsKey(id), id + " has no message"));
        Assert.Equal(new[] { Message.NULL_TO_AK, Message.TO_SWORD, Message.BluntState, Message.HandledWeapon, Message.To_NBOMB },
            new[] { WID.AK_id, WID.Sword_id, WID.Maul_ID, WID.TimeBomb_id, WID.NBomb_id }.Select(w => map[w]));
        Assert.Empty(Engine.Errors);
    }

    // In the third-person mode the gun stands where the ground was touched and fires while the finger is down;
    // in first person it is held before the camera and fires while the button is down. A shot that hits damages the boss.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void AGunFiresAtTheBossWhileHeld(bool firstPerson)
    {
        Level("43", s => WeaponPrefabs.Gun<GunAKControl>(2043));
        if (firstPerson)
        {
            RunMag.ChangeOperateMode();
            Input.SetMouseButton(0, true);
        }
        else Touch(new Vector3(1.5f, 0, 1.5f));
        Engine.Run(1);
        Assert.IsType<WeaponAKState<Weapon>>(WeaponState);
        Transform gun = Find<GunAKControl>().transform;
        if (firstPerson) Assert.Equal("GunPos", gun.parent.name);
        else
        {
            Assert.Equal(NullWeaponState<Weapon>.Hit.point, gun.position);
            Assert.Equal("Ground", NullWeaponState<Weapon>.Hit.collider.name);
        }
        Rocket shot = Find<Rocket>();
        Assert.NotNull(shot);

        float life = GameVar.playerCurrentLife;
        shot.SendMessage("OnTriggerEnter", Sd.spine2.collider);
        Assert.Equal(life - 60, GameVar.playerCurrentLife);
        Assert.False(shot.gameObject.activeSelf);

        Input.SetMouseButton(0, false);
        Input.SetTouches(new Touch { position = Input.mousePosition, phase = TouchPhase.Ended });
        Engine.Step(2);
        Assert.Equal(firstPerson, WeaponState is WeaponAKState<Weapon>);
        Assert.Equal(firstPerson, gun.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // The flame gun held in first person burns with its looped sound while the button is down; both stop on release.
    [Fact]
    public void AFlameGunInFirstPersonBurnsWhileHeldAndFallsSilentOnRelease()
    {
        Level("35", s =>
        {
            var c = WeaponPrefabs.Gun<GunFireControl>(2035).GetComponent<GunFireControl>();
            c.childRocket = c.firePar = N("Fire", c.gameObject).transform;
            c.clip = new AudioClip();
        });
        RunMag.ChangeOperateMode();
        Input.SetMouseButton(0, true);
        Engine.Run(0.5f);
        GunFireControl gun = Find<GunFireControl>();
        AudioSource sound = SoundManage.Instance.longAudio;
        Assert.True(gun.childRocket.gameObject.activeSelf);
        Assert.True(sound.isPlaying && sound.loop);
        Input.SetMouseButton(0, false);
        Engine.Step(2);
        Assert.False(gun.childRocket.gameObject.activeSelf);
        Assert.False(sound.isPlaying);
        Assert.Empty(Engine.Errors);
    }

    // The blade is put where the finger lands beside the boss; while it touches the boss, a hit is dealt on the
    // next 0.2 s tick; lifting the finger puts it away.
    [Fact]
    public void ABladePutBesideTheBossCutsItEveryTickItTouches()
    {
        Level("68", s => WeaponPrefabs.Blade(2068));
        Touch(new Vector3(1, 1.5f, 0));
        Engine.Run(0.5f);
        Assert.IsType<WeaponSwordState<Weapon>>(WeaponState);
        SwordAttack blade = Find<SwordAttack>();
        Assert.True(Vector3.Distance(new Vector3(1, 1.5f, 0), blade.transform.parent.position) < 0.15f);

        float life = GameVar.playerCurrentLife;
        blade.SendMessage("OnTriggerEnter", Sd.spine.collider);
        Engine.Run(0.25f);
        Assert.Equal(life - 90, GameVar.playerCurrentLife);
        Assert.IsType<PlayerSmothAtkState<Player>>(ExecuteEnter.Instance.GetCurrentState());

        Input.SetTouches(new Touch { position = Input.mousePosition, phase = TouchPhase.Ended });
        Engine.Step(2);
        Assert.IsType<NullWeaponState<Weapon>>(WeaponState);
        Assert.False(blade.gameObject.activeInHierarchy);
        Assert.Empty(Engine.Errors);
    }

    // A click shows the weapon there and swings it; past 70% of the swing a contact knocks the boss down, once
    // per swing; the weapon hides when the swing ends.
    [Fact]
    public void ABluntWeaponSwingsWhereClickedAndKnocksTheBossDown()
    {
        Level("75", s => WeaponPrefabs.Blunt(2071));
        Engine.Step();
        Assert.IsType<WeaponBluntState<Weapon>>(WeaponState);
        Assert.Null(Find<Blunt>());
        Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(1, 1.5f, 0)));
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Blunt head = Find<Blunt>();
        Assert.True(Vector3.Distance(new Vector3(1, 1.5f, 0), head.weapon.transform.position) < 0.15f);
        Assert.True(head.myAni.IsPlaying("Take 001"));

        float life = GameVar.playerCurrentLife;
        Engine.Run(0.75f);
        head.SendMessage("OnCollisionEnter", new Collision { collider = Sd.spine.collider });
        head.SendMessage("OnCollisionEnter", new Collision { collider = Sd.spine.collider });
        Assert.Equal(life - 100, GameVar.playerCurrentLife);
        Assert.IsType<PlayerInAttackState<Player>>(ExecuteEnter.Instance.GetCurrentState());
        Assert.True(Sd.root.rigidbody.velocity.y < 0);
        Engine.Run(0.5f);
        Assert.False(head.weapon.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // A quick tap (down and up within 0.4 s), which the touch handler reports as Began.
    static void Tap(Vector3 world)
    {
        Touch(world);
        Engine.Step();
        Touch(world, TouchPhase.Ended);
        Engine.Step(2);
    }

    // A bomb put down with a tap (the time bomb and C4 on the boss, the land mine and N-bomb beside it)
    // blows the boss away and takes the weapon's damage: by timer, or when the boss meets it.
    [Theory]
    [InlineData("63", 2063, 5.1f)]
    [InlineData("34", 2034, 4.1f)]
    [InlineData("40", 2040, 0f)]
    [InlineData("41", 2041, 0.5f)]
    public void ABombThrowsTheBossAndHurtsIt(string img, int id, float wait)
    {
        Level(img, s => { WeaponPrefabs.C4(); WeaponPrefabs.NBomb(); });
        Engine.Run(0.5f);
        float life = GameVar.playerCurrentLife;
        bool onBoss = id == 2063 || id == 2034;
        Tap(onBoss ? Sd.spine2.position : new Vector3(1, 1.5f, 0));
        MonoBehaviour bomb = new MonoBehaviour[] { Find<TimeBombControl>(), Find<CBombControl>(),
            Find<WeaponBombBase>(), Find<CBompControl>() }.Single(b => b != null);
        Assert.Equal(onBoss, bomb.transform.parent == Sd.root);
        Assert.Equal(life, GameVar.playerCurrentLife);

        Engine.Run(wait);
        if (!onBoss) bomb.SendMessage("OnTriggerEnter", Sd.spine.collider);
        Engine.Step(2);
        Assert.Equal(life - ReadConfigTable.WeaponInfoDict[id].attackLv1, GameVar.playerCurrentLife);
        Assert.True(Sd.root.rigidbody.velocity.magnitude > 1);
        Assert.False(bomb.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    // At most 4 time bombs and 4 land mines (a fifth takes the oldest), no mine where the tap also meets the
    // floor, and no second C4 while the first one's timer runs.
    [Fact]
    public void BombsKeepToTheirPlacementLimits()
    {
        PlayerPrefs.SetString("weaponStoreSprite1", "40");
        PlayerPrefs.SetString("weaponStoreSprite2", "34");
        Level("63", s => WeaponPrefabs.C4());
        Engine.Run(0.5f);
        Transform[] bones = { Sd.head, Sd.spine2, Sd.spine, Sd.root, Sd.l_thigh };
        Tap(bones[0].position);
        Transform oldest = Find<TimeBombControl>().transform;
        foreach (Transform b in bones.Skip(1)) Tap(b.position);
        Assert.Equal(4, ObjectPoolTimeBombItem.TimeBomeCount);
        Assert.Equal(4, FindAll<TimeBombControl>().Length);
        Assert.InRange(oldest.position.y - Sd.l_thigh.position.y, -0.2f, 0.2f);

        Click("UI Root/GameRunUI/BottomScrollView/WeaponBar/Grid/40");
        foreach (float x in new[] { 1f, 1.5f, 2f, 2.5f, 3f }) Tap(new Vector3(x, 1.5f, 0));
        WeaponBombBase[] mines = FindAll<WeaponBombBase>();
        Assert.Equal(4, mines.Length);
        Assert.All(mines, m => Assert.True(m.transform.position.x > 1.2f));
        Vector3[] placed = mines.Select(m => m.transform.position).ToArray();
        Tap(new Vector3(2, 0.3f, 0));
        Assert.Equal(4, ObjectPoolLandMineItem.LandMineCount);
        Assert.Equal(placed, mines.Select(m => m.transform.position));

        Click("UI Root/GameRunUI/BottomScrollView/WeaponBar/Grid/34");
        Tap(Sd.spine2.position);
        Transform c4 = Find<CBombControl>().transform;
        Vector3 at = c4.position;
        Tap(Sd.l_thigh.position);
        Assert.Equal(at, c4.position);
        Tap(new Vector3(-2, 1.5f, 0)); // the wall, while the charge is selected: no time bomb goes back
        Assert.Equal(4, FindAll<TimeBombControl>().Length);
        Assert.Empty(Engine.Errors);
    }
}
