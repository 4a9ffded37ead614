using System;
using UnityEngine;
using static BattleScene;

// The scene pieces and weapon assets the throwables, bows, flying blades, traps, vehicles and weather
// weapons read, built as the scene and prefabs would hold them.
public static class ThrownAndSummonedWeaponPrefabs
{
    static T Trigger<T>(GameObject go) where T : Collider { T c = go.A<T>(); c.isTrigger = true; return c; }
    static GameObject Fx(string name) { return Prefab(name, g => g.A<ParticleSystem>()); }
    static GameObject Asset(string path, Action<GameObject> fill)
    {
        GameObject go = N(path.Substring(path.LastIndexOf('/') + 1));
        fill(go);
        Resources.Register(path, go);
        return go;
    }

    // The weapon part of the battle scene plus: the throw aim line (CreateDotLine with its dot and circle),
    // the camera's shake animation parent and its hand-held anchors, and the mission counters.
    public static void Arm(int scene)
    {
        WeaponPrefabs.Arm(scene);
        var sd = Cam.GetComponent<PublicSenceData>();
        sd.dotLinePre = Prefab("Dot", g => { });
        sd.circlePre = Fx("Circle");
        Cam.A<CreateDotLine>();
        GameObject shake = N("CameraAnimation");
        shake.A<Animation>();
        shake.SetActive(true);
        sd.cameraAnimation = shake.animation;
        foreach (string s in new[] { "UFOPos", "WaterSpearPos", "BowPos" }) N(s, Cam).transform.localPosition = new Vector3(0, 0, 1);
        N("MissionManage", UiRoot).A<MissionManage>();
    }

    // Throwables: ThrowWeaponFireBottle on a trigger, its spinning model and the gas it leaves.
    public static GameObject Throwable(int id)
    {
        return WeaponPrefabs.Weapon(id, g =>
        {
            g.A<Rigidbody>(); Trigger<SphereCollider>(g);
            var t = g.A<ThrowWeaponFireBottle>();
            t.weapon = N("Model", g).transform;
            t.gasPre = Fx("Gas");
        });
    }

    // Bow: BowControl on a falling body with its string ("w48") holding the arrow; the arrow asset is the
    // scene's arrowPrefab (Arrow with its "NewArrow" draw clip).
    public static GameObject Bow()
    {
        Cam.GetComponent<PublicWeaponData>().arrowPrefab = Prefab("Arrow", g => { g.A<Arrow>(); g.A<Animation>(); Trigger<BoxCollider>(g); }).transform;
        return WeaponPrefabs.Weapon(2001, g =>
        {
            g.A<Rigidbody>(); g.A<Animation>();
            GameObject w48 = N("w48", g);
            w48.A<BoxCollider>();
            N("ArrowPos", w48);
            var b = g.A<BowControl>();
            b.arrAni = w48.A<Animation>();
            b.crosshair = N("Crosshair", g).transform;
        });
    }

    // Flying blades: FlyCutterControl on a trigger.
    public static GameObject Blade(int id) { return WeaponPrefabs.Weapon(id, g => { Trigger<BoxCollider>(g); g.A<FlyCutterControl>(); }); }

    // The fixed chainsaw: SawControl spinning its blade ("sawWed"), hurting through a trigger.
    public static GameObject Saw() { return WeaponPrefabs.Weapon(2057, g => { Trigger<BoxCollider>(g); g.A<SawControl>().sawWed = N("Blade", g).transform; }); }

    // The UFO: UFOControl flies the saucer; its beam (UFOAttack) lifts the boss; the remote (RemoteControl)
    // is held before the camera with a stick ("left") and a fire button ("right") on layer 14.
    public static GameObject Ufo()
    {
        return WeaponPrefabs.Weapon(2051, g =>
        {
            var u = g.A<UFOControl>();
            u.ufoTrans = N("Saucer", g).transform;
            u.effect = N("Beam", g);
            Trigger<BoxCollider>(u.effect);
            u.effect.A<UFOAttack>().ufoControl = u;
            GameObject remote = N("Remote", g);
            u.ufoControlTrans = remote.transform;
            var r = remote.A<RemoteControl>();
            r.leftBtnTrans = Button("left", remote, 0.3f);
            r.rightBtnTrans = Button("right", remote, -0.3f);
        });
    }
    static Transform Button(string name, GameObject parent, float x)
    {
        GameObject b = N(name, parent, 14);
        b.transform.localPosition = new Vector3(x, 0, 0);
        b.A<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
        return b.transform;
    }

    // The tornado: Wind on a trigger, its spinning funnel (looping clip) and the bound it shows while holding the boss.
    public static GameObject Tornado()
    {
        return WeaponPrefabs.Weapon(2061, g =>
        {
            Trigger<CapsuleCollider>(g);
            var w = g.A<Wind>();
            w.wind = N("Funnel", g).transform;
            w.wind.gameObject.A<Animation>();
            w.bound = N("Bound", g).transform;
        });
    }

    // Thunder clouds (and the parent that follows the boss) and the meteor effect the aerolite weapons drop.
    public static void Sky()
    {
        Asset("WeaponPrefab/ThunderParent", g => { });
        Asset("WeaponPrefab/Thunder", g => g.transform.position = new Vector3(0, 6, 0));
        Asset("WeaponPrefab/T_yunshi", g => { g.A<ParticleSystem>(); g.transform.position = new Vector3(0, 12, 0); N("Trail", g); });
    }

    // Scene 5's street: two cars a CarManage sends across, a meteorite with its landing circle, a cover
    // and a fire hydrant.
    public static void Street()
    {
        GameObject road = N("Road");
        var cm = road.A<CarManage>();
        cm.cars = new Transform[2];
        var renderers = new MeshRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject car = N("Car" + i, road, 22);
            car.A<Rigidbody>(); car.A<BoxCollider>(); car.A<CarBase>();
            renderers[i] = W<MeshRenderer>(car, "Body");
            car.SetActive(false);
            cm.cars[i] = car.transform;
        }
        F(cm, "targetRenderers", renderers);
        F(cm, "myCamera", Cam.camera);
        GameObject sky = N("Meteorites");
        var mm = sky.A<MeteoriteManage>();
        GameObject circle = N("Circle", sky), meteor = N("Meteor", sky);
        circle.SetActive(false); meteor.SetActive(false);
        Trigger<SphereCollider>(meteor);
        F(meteor.A<MeteoriteControl>(), "circle", circle);
        F(mm, "meteorite", meteor); F(mm, "circle", circle);
        Trigger<BoxCollider>(N("Cover", sky)).gameObject.A<CoverTrigger>();
        Asset("EffectPrefab/penshui", g => g.A<ParticleSystem>());
        GameObject hydrant = N("Hydrant", sky);
        hydrant.A<FixedJoint>(); hydrant.A<FireHydran>();
        hydrant.transform.position = new Vector3(4, 0, 2);
        road.SetActive(true); sky.SetActive(true);
    }
}
