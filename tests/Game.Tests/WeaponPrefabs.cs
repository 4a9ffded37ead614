using System;
using UnityEngine;
using static BattleScene;

// Weapon assets as the game loads them: built out of the scene, registered as
// "WeaponPrefab/<prefab column>" (or set on the scene's inspector fields by Arm).
public static class WeaponPrefabs
{
    static GameObject Make(string path, Action<GameObject> fill)
    {
        GameObject go = N(path.Substring(path.LastIndexOf('/') + 1));
        fill(go);
        Resources.Register(path, go);
        return go;
    }
    public static GameObject Weapon(int id, Action<GameObject> fill) { return Make("WeaponPrefab/" + ReadConfigTable.WeaponInfoDict[id].prefab, fill); }
    static T Trigger<T>(GameObject go) where T : Collider { T c = go.A<T>(); c.isTrigger = true; go.A<Rigidbody>().isKinematic = true; return c; }
    static GameObject Fx(string path) { return Make(path, g => g.A<ParticleSystem>()); }

    // The weapon part of a battle scene (pass to BattleScene.Build): camera shake, a hit area on WeaponPos, the first-person
    // gun's hold point and crosshair, the AK shot, time bomb and land mine fields, the effects, and the shots of the other gun pools.
    public static void Arm(int scene)
    {
        var sence = Cam.GetComponent<PublicSenceData>();
        var wd = Cam.GetComponent<PublicWeaponData>();
        sence.gunShake = N("GunShake", Cam).A<Animation>();
        if (!sence.weaponPos.collider) sence.weaponPos.gameObject.A<BoxCollider>().size = new Vector3(16, 8, 0.1f);
        N("pos", Cam.transform.Find("GunPos").gameObject).transform.localPosition = new Vector3(0, 0, 0.5f);
        var star = Ui.gunShotFlag.A<ShotStarUIManage>();
        foreach (string f in new[] { "topTweenPos", "bottomTweenPos", "leftTweenPos", "rightTweenPos" }) F(star, f, W<UISprite>(Ui.gunShotFlag, f).gameObject.A<TweenPosition>());
        if (!wd.shootParticlePrefab.GetComponent<ParticleSystem>()) wd.shootParticlePrefab.gameObject.A<ParticleSystem>();
        Fx("guojiang"); Fx("WFX_ExplosiveSmokeGround");
        sence.rocketPrefab = Make("Shot/Rocket", g => Trigger<SphereCollider>(g.A<Rocket>().gameObject)).transform;
        Make("WeaponPrefab/BombRocket", g => Trigger<SphereCollider>(g.A<BombRocket>().gameObject));
        Make("WeaponPrefab/jiguang", g => Trigger<SphereCollider>(g.A<LaserRocket>().gameObject));
        Make("WeaponPrefab/FlyBomb", g => Trigger<SphereCollider>(g.A<FlyBomb>().gameObject));
        wd.timeBombPrefab = Make("Shot/TimeBomb", g => Trigger<BoxCollider>(g.A<TimeBombControl>().gameObject)).transform;
        wd.landMinePrefab = Make("Shot/LandMine", g => Trigger<BoxCollider>(g.A<WeaponBombBase>().gameObject)).transform;
    }

    // Guns: a root Rigidbody, an Animation, a "MuzzleFlash" child and the Gun*Control with its muzzle.
    public static GameObject Gun<T>(int id) where T : GunControlBase
    {
        return Weapon(id, g =>
        {
            g.A<Rigidbody>(); g.A<BoxCollider>(); g.A<Animation>();
            N("MuzzleFlash", g);
            g.A<T>().rocketPos = N("RocketPos", g).transform;
        });
    }

    // Blades: SwordAttack on the blade (trigger), which swings inside the weapon body.
    public static GameObject Blade(int id)
    {
        return Weapon(id, g =>
        {
            g.A<Rigidbody>();
            GameObject blade = N("Blade", g);
            Trigger<BoxCollider>(blade).size = new Vector3(0.1f, 1, 0.1f);
            var s = blade.A<SwordAttack>();
            s.swordReal = blade.transform;
            F(s, "sword", g.transform); F(s, "swordBody", blade.transform);
            s.crushPre = Fx("Shot/Crush");
            if (id == 2072) g.A<BoardControl>();
        });
    }

    // Bombs loaded by the weapon table: C4 (CBombControl) and the N-bomb (ProjectileTest flight, CBompControl blast).
    public static GameObject C4() { return Weapon(2034, g => Trigger<BoxCollider>(g.A<CBombControl>().gameObject)); }
    public static GameObject NBomb() { return Weapon(2041, g => Trigger<BoxCollider>(g.A<CBompControl>().gameObject).gameObject.A<ProjectileTest>()); }

    // Blunt weapons: the head swings with the "Take 001" clip and hits with Blunt.OnCollisionEnter.
    public static GameObject Blunt(int id)
    {
        return Weapon(id, g =>
        {
            GameObject head = N("Head", g);
            head.A<BoxCollider>(); head.A<Rigidbody>().isKinematic = true;
            var b = head.A<global::Blunt>();
            b.myAni = head.A<Animation>();
            b.weapon = g;
            b.forceMul = 5;
        });
    }
}
