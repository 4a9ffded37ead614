/*
 * Singleton weapon state with no behaviour of its own: Enter, Execute, Exit and OnMessage only
 * pass through to the base State.
 */
using UnityEngine;

public class WeaponTrapGroundState<entity_type> : State<entity_type>
where entity_type : Weapon
{
    private static WeaponTrapGroundState<entity_type> instance;
    private WeaponTrapGroundState()
    {

    }
    public override void Enter(entity_type player)
    {
        base.Enter(player);
    }
    public override void Execute(entity_type player)
    {
        base.Execute(player);
    }
    public override void Exit(entity_type player)
    {
        base.Exit(player);
    }
    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        return base.OnMessage(player, ref message);
    }
    /// <summary>
    /// Built on the first call and registered with SwitchToSelectSceneMag. ClearStateInstance nulls
    /// the field, so the next call creates a new instance.
    /// </summary>
    public static WeaponTrapGroundState<entity_type> Instance()
    {
        if (instance == null)
        {
            instance = new WeaponTrapGroundState<entity_type>();
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(WeaponTrapGroundState<Weapon>.instance);
        }
        return instance;
    }
    public override void ClearStateInstance()
    {
        base.ClearStateInstance();
        instance = null;
    }
}
