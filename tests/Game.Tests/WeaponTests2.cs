using System;
using UnityEngine;
using Xunit;
using static BattleScene;
using WID = PublicWeaponData.WeaponID;

// Issue 16: J15 throwables, J16 bows, J17 flying blades, J18 traps, J19 vehicles, J20 tornado, J21 thunder and
// aerolite, J22 force awakening, J23 scene hazards (jobs-play.md §2), in battle scenes 3-6.
public class WeaponTests2 : GameTest
{
    static PublicWeaponData Wd { get { return Cam.GetComponent<PublicWeaponData>(); } }
    static PublicSenceData Sd { get { return Cam.GetComponent<PublicSenceData>(); } }
    static State<Weapon> WeaponState { get { return ((Weapon)EntityManager.Instance().GetGameEntityByID(1)).GetFSM().GetCurrentState(); } }

    // Level `level` with the weapon whose bar icon is `img` alone on the bar (WeaponBarManage.Start selects it).
    static void Level(int level, string img, Action<int> more = null)
    {
        PlayerPrefs.SetInt("firstGet", 1);
        PlayerPrefs.SetString("weaponStoreSprite0", img);
        Build(level, s => { WeaponPrefabs2.Arm(s); more?.Invoke(s); });
        Engine.Step();
    }

    // A finger (and the mouse) put down at a world point; it stays held until Release.
    static void Touch(Vector3 world)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(world);
        Input.SetMousePosition(s);
        Input.SetMouseButton(0, true);
        Input.SetTouches(new Touch { position = s, phase = TouchPhase.Began });
    }
    static void Release()
    {
        Input.SetMouseButton(0, false);
        Input.SetTouches(new Touch { position = Input.mousePosition, phase = TouchPhase.Ended });
    }

    [Fact]
    public void AFireBottleThrownAtTheWallFliesToTheHeadAndBurns()
    {
        Level(2, "33", s => WeaponPrefabs2.Throwable(2033));
        Touch(new Vector3(2, 1, 0));
        Engine.Run(0.5f);
        Assert.IsType<ThrowWeaponCreateState<Weapon>>(WeaponState);
        Assert.Equal(0.6f, PlayerSmothAtkState<Player>.duration);
        var bottle = UnityEngine.Object.FindObjectOfType<ThrowWeaponFireBottle>();
        Assert.True(Vector3.Distance(bottle.transform.position, Sd.head.position) < 0.2f);
        Assert.Equal(1, ThrowWeaponFireBottle.FireBottleNum);

        float life = GameVar.playerCurrentLife;
        bottle.SendMessage("OnTriggerEnter", Sd.head.collider);
        Assert.Equal(life - 100, GameVar.playerCurrentLife); // Bomb and the bottle each take its damage (50)
        Assert.False(bottle.gameObject.activeSelf);
        Assert.Equal(0, ThrowWeaponFireBottle.FireBottleNum);
        Release();
        Engine.Run(2);
        Assert.Empty(Engine.Errors);
    }
}
