/*
 * Singleton weapon state that, on entry, places a bomb where the first touch's ray meets layer 13
 * within 100 units. It then starts the bomb's projectile through ProjectileTest.UpdateShoot,
 * registers it with PublicWeaponData and refreshes the guides for both operate modes. The state
 * returns to NullWeaponState through a TO_NULL_WEAPON message once the touch ends or is cancelled.
 */
using UnityEngine;

public class WeaponNBombState<entity_type> : State<entity_type>
where entity_type : Weapon
{
    private static WeaponNBombState<entity_type> instance;

    private Transform myBomp;
    private ProjectileTest myProjectileTest;
    private Camera myMainCamera;

    private PublicWeaponData weaponData;
    private PublicSenceData senceData;
    private WeaponNBombState()
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        senceData = Camera.main.GetComponent<PublicSenceData>();
        myBomp = weaponData.GetWeapon();
        myMainCamera = Camera.main;
    }

    /// <summary>
    /// Entry gate: Enter proceeds only while this is true, and clears it. Nothing in this class
    /// sets it back, so a later entry returns before even calling base.Enter.
    /// </summary>
    public static bool nextIsReady = true;
   
    public override void Enter(entity_type player)
    {
        if (nextIsReady)
        {
            nextIsReady = false;
        }
        else
        {
            return;
        }
        
        base.Enter(player);
        RaycastHit hit;
        // The ray tests layer 13 only. On a miss no bomb is placed, yet Execute still sends the
        // state back when the touch ends.
        if (!Physics.Raycast(myMainCamera.ScreenPointToRay(ExecuteEnter.FirstTouch.position), out hit, 100f, 1 << 13))
        {
            return;
        }
        myBomp = weaponData.GetWeapon();
        myProjectileTest = myBomp.GetComponent<ProjectileTest>();
        myProjectileTest.UpdateShoot();
        weaponData.RegisterWeapon(myBomp);
        myBomp.position = hit.point;
        senceData.guideMagScp.SetGuide(WeaponOperateMode.Commond, weaponData.selectWeapon);
        senceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person, weaponData.selectWeapon);
    }
    public override void Execute(entity_type player)
    {
        base.Execute(player);
        if (ExecuteEnter.CurrTouchPhase == TouchPhase.Ended || ExecuteEnter.CurrTouchPhase == TouchPhase.Canceled)
        {
            DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_weapon, Message.TO_NULL_WEAPON, 0, null);
        }
    }
    public override void Exit(entity_type player)
    {
        base.Exit(player);
    }
    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        if (message.msg == Message.TO_NULL_WEAPON)
        {
            player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
        }
        return base.OnMessage(player, ref message);
    }
    public static WeaponNBombState<entity_type> Instance()
    {
        if (instance == null)
        {
            instance = new WeaponNBombState<entity_type>();
            // Lazy singleton registered with SwitchToSelectSceneMag; ClearStateInstance nulls it
            // so the next call rebuilds it.
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(WeaponNBombState<Weapon>.instance);
        }
        return instance;
    }
    public override void ClearStateInstance()
    {
        base.ClearStateInstance();
        instance = null;
    }
}
