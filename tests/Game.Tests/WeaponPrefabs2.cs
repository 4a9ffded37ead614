using System;
using UnityEngine;
using static BattleScene;

// Issue 16: the scene pieces and weapon assets the throwables, bows, flying blades, traps, vehicles and
// weather weapons read (shared/resources.md §2.1), built as the scene and prefabs would hold them.
public static class WeaponPrefabs2
{
    static T Trigger<T>(GameObject go) where T : Collider { T c = go.A<T>(); c.isTrigger = true; return c; }
    static GameObject Fx(string name) { return Prefab(name, g => g.A<ParticleSystem>()); }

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
}
