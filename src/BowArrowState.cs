/*
 * Singleton FSM state for bow-type weapons: bow, liannu, slingshot and water spear. Enter
 * subscribes to mode changes and finds the crosshair flag. For the bow it shortens the attack
 * duration, saving the old value. It also picks the weapon transform and gives its control the
 * shared BowTypePool. Execute polls Shot and fetches a new water spear when Shot returns true.
 * Exit restores the duration, hides the flag and weapon, recycles the pool and unsubscribes.
 */
using UnityEngine;

/// <summary>
/// 弓箭状态类。
/// </summary>
public class BowArrowState<entity_type> : State<entity_type> where entity_type : Weapon
{

    private static BowArrowState<entity_type> instance;

    private PublicWeaponData weaponData;

    private Transform weapon;

    private BowTypePool pool;

    private GameObject targetFlag;

    /// <summary>
    /// Holds the attack duration from before Enter, so Exit can restore it.
    /// </summary>
    private float preDur;

    //变成单利模式
    private BowArrowState()
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        pool = new BowTypePool();
    }

    public override void Enter(entity_type player)
    {
        WeaponVar.ModeChangeEnt += RecycleWeapon;

        if (targetFlag == null)
        {
            GameObject uiRoot = GameObject.Find("UI Root");
            targetFlag = uiRoot.GetComponent<UIManageScene>().gunShotFlag;
        }

        if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Bow_ID)
        {
            preDur = PlayerSmothAtkState<Player>.duration;
            // Bow attacks use 0.7 seconds while in this state.
            PlayerSmothAtkState<Player>.duration = 0.7f;
        }

        if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Bow_ID 
            || weaponData.selectWeapon == PublicWeaponData.WeaponID.Liannu_ID
            || weaponData.selectWeapon == PublicWeaponData.WeaponID.Slingshot_ID)
        {
            weapon = weaponData.GetWeapon();
            if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
            {
                if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Liannu_ID ||
                    weaponData.selectWeapon == PublicWeaponData.WeaponID.Slingshot_ID)
                {
                    // In first person, the crosshair flag is shown only for the liannu and the
                    // slingshot.
                    NGUITools.SetActive(targetFlag.gameObject, true);
                }
            }
        }
        else if (weaponData.selectWeapon == PublicWeaponData.WeaponID.WaterSpear_ID)
        {
            GetWaterSpear();
            NGUITools.SetActive(targetFlag.gameObject, true);
        }
        weapon.GetComponent<BowTypeBaseControl>().SetPool(pool);
    }

    public override void Execute(entity_type player)
    {
        // BowControl does not override Shot, so for it this check is always false.
        if (weapon.GetComponent<BowTypeBaseControl>().Shot())
        {
            GetWaterSpear();
        }

    }
    public override void Exit(entity_type player)
    {
        if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Bow_ID)
        {
            PlayerSmothAtkState<Player>.duration = preDur;
        }
        NGUITools.SetActive(targetFlag.gameObject, false);
        weapon.gameObject.SetActiveRecursively(false);

        pool.RecyclePool();
        // Removing the handler balances the subscription in Enter; without it, each entry would
        // add one more RecycleWeapon call per mode change.
        WeaponVar.ModeChangeEnt -= RecycleWeapon;
    }

    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        if (message.msg == Message.TO_NULL_WEAPON)
        {
            player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
        }
        return base.OnMessage(player, ref message);
    }

    //回收武器，在这里是一只箭并且切换到空武器状态
    void RecycleWeapon()
    {
        // Requests the switch to the empty-weapon state, which OnMessage handles as
        // TO_NULL_WEAPON.
        DispatchMessage.Instance().MessageDispatch(2, 1, Message.TO_NULL_WEAPON);
    }

    public static BowArrowState<entity_type> Instance()
    {
        if (instance == null)
        {
            if (ExecuteEnter.IsStopRun)
            {
                // Returns null while the game is stopped and creates nothing.
                return null;
            }

            instance = new BowArrowState<entity_type>();

            SwitchToSelectSceneMag.Instance.RegisterStaticReference(BowArrowState<Weapon>.instance);
        }

        return instance;
    }

    public override void ClearStateInstance()
    {
        instance = null;
    }

    void GetWaterSpear()
    {
        // Takes a weapon from the pool and sets it to the local pose of the camera's WaterSpearPos
        // child.
        weapon = pool.New(weaponData.selectWeapon);
        weapon.parent = Camera.main.transform;
        Transform waterSpearPos = Camera.main.transform.FindChild("WaterSpearPos").transform;
        weapon.localPosition = waterSpearPos.localPosition;
        weapon.localRotation = waterSpearPos.localRotation;
    }
}
