/*
 * Singleton weapon state that holds the selected gun, with two behaviours chosen by
 * WeaponVar.operateMode. In Commond mode, Enter drops the gun with physics on at NullWeaponState's
 * hit point and freezes screen movement. The state then leaves once no touch remains or the
 * tracked touch ends or is cancelled. In First_Person mode, Enter parents the gun to the camera's
 * GunPos child and shows the shot marker, and Execute re-pins the gun's local pose every frame.
 * Leaving goes through a TO_NULL_WEAPON message, which OnMessage turns into a change to
 * NullWeaponState; Exit then recycles the gun and undoes Enter's settings.
 */
using UnityEngine;

public class WeaponAKState<entity_type> : State<entity_type>
where entity_type : Weapon
{
    private Transform weaponGun;
    private static WeaponAKState<entity_type> instance;
    private PublicWeaponData weaponData;
    private Vector3 gunLocalPos = new Vector3(0.1435717f, -0.5925639f, 1.508371f);

    private GameObject gunShotFlag;
    private Vector3 cameraEular = new Vector3(2.220001f, 180, 0);
    /// <summary>
    /// Runs on the first Instance() call, so a main camera carrying PublicWeaponData must exist by
    /// then.
    /// </summary>
    private WeaponAKState()
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        weaponGun = weaponData.GetWeapon();
        if (WeaponVar.operateMode == WeaponOperateMode.Commond)
        {
            weaponGun.position = StandState<Player>.Instance().point;
        }
    }
    public override void Enter(entity_type player)
    {
        // Subscribed on every Enter and removed in Exit. Enter and Exit must stay paired, or
        // ModeChange fires more than once per mode switch.
        WeaponVar.ModeChangeEnt += ModeChange;
        base.Enter(player);

        // Every entry forces the camera to the fixed angles in cameraEular.
        Camera.main.transform.eulerAngles = cameraEular;
        weaponGun = weaponData.GetWeapon();
        if (WeaponVar.operateMode == WeaponOperateMode.Commond)
        {
            weaponGun.rigidbody.isKinematic = false;
            weaponGun.position = NullWeaponState<Weapon>.Hit.point;
            MoveScreen.Instance.SetStopMoveScreen(true);
        }
        else if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
        {
            GameObject gunPos = GameObject.Find("Main Camera/GunPos");
            // The shot marker is looked up once on UI Root, then cached for later entries and for
            // Exit.
            if (gunShotFlag == null)
            {
                GameObject ins = GameObject.Find("UI Root");
                gunShotFlag = ins.GetComponent<UIManageScene>().gunShotFlag;
            }
            NGUITools.SetActive(gunShotFlag, true);
            Transform tmp = weaponGun.FindChild("MuzzleFlash");
            if (tmp != null)
            {
                tmp.gameObject.active = false;
            }
            gunPos.transform.localPosition = new Vector3(0.3f, -0.1f, -0.2f);
            weaponGun.parent = gunPos.transform;
            // The gun's local position comes from GunPos's "pos" child, read after GunPos has been
            // moved. Execute reuses it every frame.
            gunLocalPos = gunPos.transform.FindChild("pos").localPosition;
            weaponGun.localPosition = gunLocalPos;
            weaponGun.localEulerAngles = Vector3.zero;
        }
    }
    public override void Execute(entity_type player)
    {
        // While the UI state is active, the gun neither leaves this state nor gets re-pinned.
        if (DetectUIState.inUIState)
        {
            return;
        }
        // In Commond mode, the gun is released as soon as no touch remains.
        if (WeaponVar.operateMode == WeaponOperateMode.Commond && Input.touchCount <= 0)
        {
            DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_weapon, Message.TO_NULL_WEAPON, 0, null);
            return; 
        }
        if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
        {
            weaponGun.localPosition = gunLocalPos;
            weaponGun.localEulerAngles = Vector3.zero;
        }
        else if (WeaponVar.operateMode == WeaponOperateMode.Commond)
        {
            if (ExecuteEnter.CurrTouchPhase == TouchPhase.Ended || ExecuteEnter.CurrTouchPhase == TouchPhase.Canceled)
            {
                DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_weapon, Message.TO_NULL_WEAPON, 0, null);
                HelpStand.instance.StandHandle(1, null);
            }
        }

    }
    public override void Exit(entity_type player)
    {
        base.Exit(player);
        weaponData.RecycleWeapon(weaponGun);
        MoveScreen.Instance.SetStopMoveScreen(false);
        NGUITools.SetActive(gunShotFlag, false);
        WeaponVar.ModeChangeEnt -= ModeChange;
    }
    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        if (message.msg == Message.TO_NULL_WEAPON)
        {
            player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
        }
        return base.OnMessage(player, ref message);
    }

    /// <summary>
    /// A switch of operate mode while this state is subscribed sends the weapon back to the null
    /// state.
    /// </summary>
    private void ModeChange()
    {
        DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_weapon, Message.TO_NULL_WEAPON, 0, null);
    }
    /// <summary>
    /// Lazy singleton. Registering with SwitchToSelectSceneMag lets ClearStateInstance drop it; the
    /// next call then builds a fresh instance that re-reads the camera components.
    /// </summary>
    public static WeaponAKState<entity_type> Instance()
    {
        if (instance == null)
        {
            instance = new WeaponAKState<entity_type>();
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(WeaponAKState<Weapon>.instance);
        }
        return instance;
    }
    public override void ClearStateInstance()
    {
        base.ClearStateInstance();
        instance = null;
    }
}
