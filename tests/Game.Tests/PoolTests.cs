using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static BattleScene;
using WID = PublicWeaponData.WeaponID;

// The pools' rules (cap, reuse of the oldest, store/new), through the game's own pool classes.
public class PoolTests : GameTest
{
    // Each gun pool with the wrapper its shots use to store themselves back (Rocket, BombRocket, LaserRocket, FlyBomb).
    static readonly Func<RocketPool>[] Pools = { AKRocketPool.Instance, BombRocketPool.Instance, LaserRocketPool.Instance, FlyBombPool.Instance };
    static readonly Func<Transform, RocketBase>[] Wrap = { t => new ObjectPoolRocketItem(t), t => new BombRocketPoolItem(t), t => new LaserRocketItem(t), t => new FlyBombItem(t) };

    // Quality High (the default desktop) and Low (a 320x240 screen): AK 5/4, BombRocket 5/2, Laser 5/3, FlyBomb 5/2.
    [Theory]
    [InlineData(0, false, 5)] [InlineData(0, true, 4)]
    [InlineData(1, false, 5)] [InlineData(1, true, 2)]
    [InlineData(2, false, 5)] [InlineData(2, true, 3)]
    [InlineData(3, false, 5)] [InlineData(3, true, 2)]
    public void GunPoolsCapTheirShotsAndReuseTheOldest(int pool, bool low, int cap)
    {
        if (low) Screen.SetResolution(320, 240, false);
        Build(2, WeaponPrefabs.Arm);
        RocketPool p = Pools[pool]();
        List<Transform> shots = Enumerable.Range(0, cap).Select(_ => p.New().GetRocket()).ToList();
        Assert.Equal(cap, shots.Distinct().Count());
        Assert.Same(shots[0], p.New().GetRocket());
        Assert.Same(shots[1], p.New().GetRocket());
        Transform last = shots[cap - 1];
        last.gameObject.SetActive(true);
        p.Store(Wrap[pool](last));
        Assert.False(last.gameObject.activeSelf);
        Assert.Same(last, p.New().GetRocket());
        Assert.Empty(Engine.Errors);
    }

    // Thrown items: one stock per selected weapon; a stored item comes back, Recycle puts away all in flight.
    [Fact]
    public void ThrowPoolHandsBackStoredItemsOfTheSelectedWeapon()
    {
        Build(2, WeaponPrefabs.Arm);
        foreach (int id in new[] { 2033, 2022 }) WeaponPrefabs.Weapon(id, g => g.A<Rigidbody>());
        var wd = Cam.GetComponent<PublicWeaponData>();
        var pool = new ThrowWeaponPool(3);
        wd.selectWeapon = WID.FireBottle_id;
        Transform a = pool.New(), b = pool.New();
        Assert.Equal("FireBottle(Clone)", a.name);
        Assert.NotSame(a, b);
        pool.Store(a);
        pool.Store(a);
        Assert.False(a.gameObject.activeSelf);
        wd.selectWeapon = WID.Egg_ID;
        Transform egg = pool.New();
        Assert.Equal("Egg(Clone)", egg.name);
        wd.selectWeapon = WID.FireBottle_id;
        Assert.Same(a, pool.New());

        Transform c = pool.New();
        pool.Recycle();
        Assert.All(new[] { a, b, c, egg }, t => Assert.False(t.gameObject.activeSelf));
        Assert.True(new[] { a, b, c }.Contains(pool.New()));
        Assert.Empty(Engine.Errors);
    }
}
