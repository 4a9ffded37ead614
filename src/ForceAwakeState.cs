/*
 * A lazily created singleton state for a Weapon-driven state machine. Entering raises the static
 * inForceAwakeState flag and asks the UniqueSkill on the "BindJoint" object to bind the boss.
 * Exiting clears the flag, and a TO_NULL_WEAPON message switches the machine to NullWeaponState.
 */
using UnityEngine;

public class ForceAwakeState<entity_type> : State<entity_type> where entity_type : Weapon
{
    ForceAwakeState() { }
    static ForceAwakeState<entity_type> instance = null;

    public static bool inForceAwakeState = false;

    public override void Enter(entity_type player)
    {
        base.Enter(player);
        inForceAwakeState = true;
        GameObject.Find("BindJoint").GetComponent<UniqueSkill>().BindBossInForce();
    }
    public override void Execute(entity_type player)
    {
        base.Execute(player);
    }

    public override void Exit(entity_type player)
    {
        inForceAwakeState = false;
        base.Exit(player);
    }

    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        if (message.msg == Message.TO_NULL_WEAPON)
        {
            player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
            return true;
        }
        return base.OnMessage(player, ref message);
    }

    public override void ClearStateInstance()
    {
        base.ClearStateInstance();
    }

    public static ForceAwakeState<entity_type> Instance()
    {
        // Returns null while ExecuteEnter.IsStopRun is set, even if an instance was already built.
        if (ExecuteEnter.IsStopRun)
        {
            return null;
        }

        if (instance == null)
        {
            instance = new ForceAwakeState<entity_type>();
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(ForceAwakeState<Weapon>.instance);
        }
        return instance;
    }
}
