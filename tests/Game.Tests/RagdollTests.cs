/*
 * Drives the level-1 battle scene through its boss and sword. Each test builds the scene with
 * Level or SwordLevel, acts on it with simulated touches, trigger messages and collision messages,
 * then advances Engine time. It then checks the boss state machine, the ragdoll's rigidbodies, the
 * HUD labels and the saved PlayerPrefs. Slash reads the blade that SwordLevel stores in a static
 * field, so SwordLevel must run first in any test that slashes. The Rules_ tests call GameVar,
 * PublicWeaponData and the UI directly with tabled inputs to pin down the damage, score, star and
 * combo arithmetic.
 */
using System;
using UnityEngine;
using Xunit;
using static BattleScene;

// The ragdoll boss (idle/walk, drag, stand up), damage/score/stars, combo and damage labels, coins earned
// in battle. Scene: BattleScene; weapons: WeaponPrefabs.
public class RagdollTests : GameTest
{
    /// <summary>
    /// The boss's current FSM state, read from the ExecuteEnter singleton. Tests assert on its
    /// runtime type, never on a particular instance.
    /// </summary>
    static State<Player> BossState() { return ExecuteEnter.Instance.GetCurrentState(); }
    static PublicSenceData Sd { get { return Cam.GetComponent<PublicSenceData>(); } }
    static Animation Anim { get { return Sd.player_animation; } }
    /// <summary>
    /// True while ragdoll physics moves the body: the root's rigidbody simulates and the boss's own
    /// rigidbody is frozen as kinematic. The stand-up test expects this to turn false again.
    /// </summary>
    static bool Limp { get { return !Root.rigidbody.isKinematic && Boss.rigidbody.isKinematic; } }
    /// <summary>
    /// Reads a HUD label's text by its path under GameRunUI. It throws if the object is not there,
    /// so the test that checks for a removed combo uses GameObject.Find directly instead.
    /// </summary>
    static string Label(string path) { return GameObject.Find("UI Root/GameRunUI/" + path).GetComponent<UILabel>().text; }
    /// <summary>
    /// World point where Level places the left forearm, clear of the body's capsule.
    /// </summary>
    static readonly Vector3 Hand = new Vector3(0.8f, 1.3f, 0);
    /// <summary>
    /// Written by SwordLevel and read by Slash; being static, it keeps the last test's blade until
    /// SwordLevel runs again.
    /// </summary>
    static GameObject blade;

    // Level 1 with the left forearm held out of the body's capsule, where a finger lands on the limb itself.
    static void Level(Action<int> more = null)
    {
        Build(1, s => { WeaponPrefabs.Arm(s); more?.Invoke(s); });
        // The bone is moved after Build, once the scene's skeleton exists.
        GameObject.Find("Bip001 L Forearm").transform.position = Hand;
    }

    // Level 1 with the sword on the bar at `swordLevel`, held ready (as WeaponSwordState takes it from the pool).
    static void SwordLevel(int swordLevel)
    {
        // The prefs are written before Level builds the scene, so the weapon code finds them when
        // the level loads.
        PlayerPrefs.SetInt("Swordlevel", swordLevel);
        PlayerPrefs.SetInt("firstGet", 1);
        PlayerPrefs.SetString("weaponStoreSprite0", "68");
        Level(s => WeaponPrefabs.Blade(2068));
        blade = Cam.GetComponent<PublicWeaponData>().GetWeapon().Find("Blade").gameObject;
        // The 0.6 s run gives the weapon state time to bring the sword out before the first Slash.
        Engine.Run(0.6f);
    }

    // The blade cuts into the boss's chest; the damage lands on the next 0.2 s tick.
    static void Slash(float after = 0.6f)
    {
        // Callers shorten the wait to 0.1 s when they want to read the combo and damage labels
        // soon after a hit.
        blade.SendMessage("OnTriggerEnter", Sd.spine2.collider);
        Engine.Run(after);
    }

    static void Finger(Vector3 world, TouchPhase phase = TouchPhase.Began)
    {
        // The world point is turned into screen space so the mouse and a single touch share one
        // position. A Moved touch carries a fixed (20, 20) delta; every other phase carries a zero
        // delta.
        Vector3 s = Camera.main.WorldToScreenPoint(world);
        Input.SetMousePosition(s);
        Input.SetTouches(new Touch { position = s, phase = phase, deltaPosition = phase == TouchPhase.Moved ? new Vector2(20, 20) : Vector2.zero });
    }

    // A ground spike strikes the boss's root (GroundStab: knock-down message, damage, HelpStand sampling).
    static void KnockDown()
    {
        GameObject stab = N("Stab");
        stab.A<GroundStab>();
        stab.SetActive(true);
        // The spike is activated and stepped once so its start-up code has run before the
        // collision message arrives.
        Engine.Step();
        stab.SendMessage("OnCollisionEnter", new Collision { collider = Root.collider });
    }

    // What gravity would do to the limp body: it lies on the ground.
    static void Fall() { Root.transform.position = new Vector3(0, 0.3f, 0); }

    [Fact]
    public void TheBossPunchesIdlesThenWalksTheWaypointsAndComesBackAfterSevenSeconds()
    {
        // Timeline from build: attacking at once, standing after 1 s, walking after 2 s. Moving
        // the boss onto x=3 shows it turns toward the other waypoint. The walk ends between 6.5
        // and 7 s after the last run.
        Level();
        Assert.IsType<StartAttackState<Player>>(BossState());
        Assert.True(Anim.IsPlaying("Attack"));
        Engine.Run(1f);
        Assert.IsType<StandState<Player>>(BossState());
        Assert.True(Anim.IsPlaying("impatient") || Anim.IsPlaying("tour"));
        Engine.Run(1f);
        Assert.IsType<PlayerWalkState<Player>>(BossState());
        Assert.True(Anim.IsPlaying("walk_on"));
        Engine.Step(5);
        Assert.True(Boss.rigidbody.velocity.x > 0.5f);      // pushed toward the waypoint at x=3
        Boss.transform.position = new Vector3(3, 0, 0);     // there: on to the one at x=-3
        Engine.Step(10);
        Assert.True(Boss.rigidbody.velocity.x < -0.5f);
        Engine.Run(6.5f);                                   // 7 s without a hit: it stands or attacks again
        Assert.IsType<PlayerWalkState<Player>>(BossState());
        Engine.Run(0.5f);
        Assert.IsNotType<PlayerWalkState<Player>>(BossState());
        Assert.Empty(Engine.Errors);
    }

    // Every attack of the boss lights the combo effects again, one after another.
    [Fact]
    public void EachBossAttackLightsTheComboEffectsAgain()
    {
        UISprite[] fx = new UISprite[2];
        Level(s =>
        {
            // Each effect gets an alpha tween toward 0. A faded sprite shows the effect has
            // finished, and alpha above 0.5 later shows it was lit again.
            for (int i = 0; i < fx.Length; i++) { fx[i] = W<UISprite>(UiRoot, "Boxing" + i); fx[i].gameObject.A<TweenAlpha>().to = 0; fx[i].gameObject.A<TweenScale>(); }
            Ui.boxingEffect = new[] { fx[0].gameObject, fx[1].gameObject };
        });
        Engine.Run(2.1f);
        Assert.IsType<PlayerWalkState<Player>>(BossState());
        Assert.All(fx, f => Assert.True(f.gameObject.activeSelf && f.alpha < 0.1f));
        // Sends StartAttack from sender 0 to the boss entity; two steps later the boss is in
        // StartAttackState.
        DispatchMessage.Instance().MessageDispatch(0, (int)EntityName.m_boss, Message.StartAttack);
        Engine.Step(2);
        Assert.IsType<StartAttackState<Player>>(BossState());
        Assert.True(fx[0].alpha > 0.5f);
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("standing")]
    [InlineData("walking")]
    [InlineData("knocked down")]
    public void AFingerOnTheBossDragsTheRagdollUntilReleasedThenItLandsAndGetsUp(string from)
    {
        Level();
        // Standing is reached by 1.1 s and walking by 2.1 s, as the timeline test shows. The
        // knocked-down case starts from standing and then applies the spike.
        Engine.Run(from == "walking" ? 2.1f : 1.1f);
        if (from == "knocked down") KnockDown();
        Vector3 hand = Sd.l_hand.position;
        Finger(hand);
        Engine.Step(2);
        Assert.IsType<PlayerDragState<Player>>(BossState());
        Assert.True(DragRigidbody.InDrag);
        Assert.True(Limp);
        SpringJoint dragger = GameObject.Find("Rigidbody dragger").GetComponent<SpringJoint>();
        // The finger must have grabbed the boss: the dragger's spring joint is connected to one of
        // the boss's own rigidbodies.
        Assert.Contains(dragger.connectedBody, Boss.GetComponentsInChildren<Rigidbody>());

        Finger(hand + new Vector3(1, 1, 0), TouchPhase.Moved);
        Engine.Step();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Vector3 p = dragger.transform.position;
        // Projects the dragger onto the cursor ray. Its closest point on the ray lies within 0.01,
        // so the dragger follows the finger's ray, and it has risen more than 0.4 above the grab
        // point.
        Assert.True(Vector3.Distance(ray.GetPoint(Vector3.Dot(p - ray.origin, ray.direction)), p) < 0.01f);
        Assert.True(p.y > hand.y + 0.4f);
        Finger(hand + new Vector3(1, 1, 0), TouchPhase.Ended);
        Engine.Step();
        Assert.False(DragRigidbody.InDrag);
        // Landing starts the get-up count: the boss is still in the drag state at 0.9 s and
        // standing up by 1.1 s.
        Fall();
        Engine.Run(0.9f);
        Assert.IsType<PlayerDragState<Player>>(BossState());
        Engine.Run(0.2f);
        Assert.IsType<PlayerStandUpState<Player>>(BossState());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AKnockedDownBossGetsUpOnlyOnceItLiesOnTheGroundThenBlendsBackOnItsFeet()
    {
        Level();
        Engine.Run(1.1f);
        KnockDown();
        Assert.IsType<PlayerInAttackState<Player>>(BossState());
        Assert.True(Limp);
        // Without Fall the boss stays in the in-attack state even 2 s after the knock-down. Once
        // it is on the ground, it gets up between 1.5 and 1.8 s later.
        Engine.Run(2f);
        Assert.IsType<PlayerInAttackState<Player>>(BossState());
        Fall();
        Engine.Run(1.5f);
        Assert.IsType<PlayerInAttackState<Player>>(BossState());
        Engine.Run(0.3f);
        Assert.IsType<PlayerStandUpState<Player>>(BossState());
        Assert.True(Anim.IsPlaying("up_F"));
        Assert.False(Limp);
        // canAttack stays false during the up_F blend and is true 2 s later, when the boss is
        // walking again.
        Assert.False(PlayerStandUpState<Player>.canAttack);
        Engine.Run(2f);
        Assert.True(PlayerStandUpState<Player>.canAttack);
        Assert.IsType<PlayerWalkState<Player>>(BossState());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SwordHitsAtItsSavedLevelTakeBossLifeAndScoreAndThreeStarsAreSaved()
    {
        SwordLevel(4);
        // Worked numbers: four level-4 slashes take 1000 life down to 100, 225 each. That scores
        // 900 and reaches the third star at 900.
        for (int i = 0; i < 4; i++) Slash();
        Assert.Equal(100f, GameVar.GetLife());
        Assert.Equal("900", Label("LeftTopContent/Score"));
        Assert.Equal(0.81f, RunMag.lifeSprite.fillAmount, 3);
        Assert.Equal(3f, GameVar.GetStarNum());
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStar1"));
        Assert.Equal(900, PlayerPrefs.GetInt("LevelScore1"));
        // The fifth 225 hit exceeds the 100 left, so life drops to 0. As the (100, 101) Rules row
        // shows, damage over the remaining life scores nothing, so the score stays 900 and the UI
        // switches to Drops.
        Slash();
        Assert.Equal(0f, GameVar.GetLife());
        Assert.Equal("900", Label("LeftTopContent/Score"));
        Assert.Equal(UIState.Drops, Ui.currentState);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void EachHitAddsToTheComboAndFloatsItsDamageAndTheComboEndsAfterASecondIdle()
    {
        SwordLevel(1);
        Slash(0.1f);
        Assert.Equal("1\n", Label("Combo/comboLabel"));
        UILabel damage = GameObject.Find("Critical(Clone)").GetComponent<UILabel>();
        // A level-1 sword hit floats "-90".
        Assert.Equal("-90", damage.text);
        Engine.Run(0.5f);
        Slash();
        Slash();
        Assert.Equal("3\n", Label("Combo/comboLabel"));
        // The last Slash waited 0.6 s and this run adds 0.5 s, 1.1 s idle in all. That removes the
        // combo panel and hides the damage label, so the next hit restarts the count at 1.
        Engine.Run(0.5f);
        Assert.Null(GameObject.Find("UI Root/GameRunUI/Combo"));
        Assert.False(damage.gameObject.activeSelf);
        Slash(0.1f);
        Assert.Equal("1\n", Label("Combo/comboLabel"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnEndlessKillBurstsCoinsThatFlyToTheCounterThenAFifthOfTheBossLifeIsCredited()
    {
        GameVar.inEndlessMode = true;
        SwordLevel(4);
        // Expected purse: the coins held before the fight plus bossHealthy / 5, truncated to an
        // int. For example, a bossHealthy of 1000 would add 200.
        int coins = GameVar.GetCoins() + (int)(GameVar.bossHealthy / 5f);
        while (GameVar.GetLife() > 0) Slash();
        Engine.Run(0.7f);
        // coinEffectNumber counts coins in flight: 6 to 10 at 0.7 s and none 2 s later, when the
        // credit is saved and shown.
        Assert.InRange(CoinGemsEffect.coinEffectNumber, 6, 10);
        Engine.Run(2f);
        Assert.Equal(0, CoinGemsEffect.coinEffectNumber);
        Assert.Equal(coins, PlayerPrefs.GetInt("PlayerCoins"));
        Assert.Equal(coins.ToString(), Label("RightTopContent/money"));
        Assert.Empty(Engine.Errors);
    }

    // Level 1: boss 1000, stars at 500/700/900 points; the score is the damage (times multiScore 1), refused at
    // 999999 or more, and the stars are checked only when it lands on a hundred.
    [Theory]
    [InlineData(1000f, 500f, 0, 500f, 500, 1)]
    [InlineData(1000f, 699f, 0, 301f, 699, 0)]
    [InlineData(1000f, 900f, 0, 100f, 900, 3)]
    [InlineData(100f, 100f, 0, 0f, 100, 0)]
    [InlineData(100f, 101f, 0, 0f, 0, 0)]
    [InlineData(1000f, -9001f, 0, 1000f, 0, 0)]
    [InlineData(1000f, 99f, 999900, 901f, 999900, 0)]
    public void Rules_DamageTakesLifeAndScoresItAndStarsAreCheckedAtEachHundred(float life, float damage, int scoreBefore, float lifeAfter, int score, int stars)
    {
        // Traced rows: 699 damage leaves 301 life and scores 699, but 699 is not a hundred, so no
        // star is checked. 900 lands on a hundred and earns 3 stars. From 999900, a 99 hit is
        // refused as score while life still drops to 901. Damage of -9001 leaves life at 1000 and
        // scores 0.
        GameVar.CurrentLevelNum = 1;
        GameLevelManage.InitialGameLevelInfo();
        GameVar.SetLife(life);
        GameVar.SetScore(scoreBefore);
        GameVar.ChangeLife(-damage);
        Assert.Equal(lifeAfter, GameVar.GetLife());
        Assert.Equal(score, GameVar.GetScore());
        Assert.Equal(stars, PlayerPrefs.GetInt("LevelStar1"));
    }

    [Theory]
    [InlineData(-1, 90f)]
    [InlineData(2, 135f)]
    [InlineData(0, 0f)]
    [InlineData(5, 0f)]
    public void Rules_AWeaponHitsWithTheAttackOfItsSavedLevelAndNotAtAllOutsideLevels1To4(int level, float damage)
    {
        // Level -1 leaves the key unwritten, and the default gives 90. Level 2 gives 135, while 0
        // and 5 lie outside 1 to 4 and give 0.
        if (level >= 0) PlayerPrefs.SetInt("Swordlevel", level);
        Level();
        Assert.Equal(damage, PublicWeaponData.GetWeaponDamage(PublicWeaponData.WeaponID.Sword_id));
    }

    // The combo achievement listens from the mission manager the level map started (static events outlive it).
    [Fact]
    public void Rules_TheHundredthComboHitSavesTheComboAndFinishesItsAchievement()
    {
        Level(s => N("Missions", Cam).A<MissionManage>());
        // Ninety-nine single hits leave the saved comboCount at 0. The hundredth writes 100 and
        // sets the HitCount achievement state to 1.
        for (int i = 0; i < 99; i++) Ui.ShowComboCount(1);
        Assert.Equal(0, PlayerPrefs.GetInt("comboCount"));
        Ui.ShowComboCount(1);
        Assert.Equal("100\n", Label("Combo/comboLabel"));
        Assert.Equal(100, PlayerPrefs.GetInt("comboCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("achvState" + (int)AchvEnum.HitCount));
        Assert.Empty(Engine.Errors);
    }
}
