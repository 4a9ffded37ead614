/// <summary>
///这是使用状态机的武器
/// </summary>

public class Weapon : BaseEntity
{
    private StateMachine<Weapon> weaponManager;
    public Weapon(int id)
        : base(id)
    {
        weaponManager = new StateMachine<Weapon>(this);
        // Each weapon begins in the null state; GetFSM hands the machine out so other code can
        // change the state.
        weaponManager.SetCurrentState(NullWeaponState<Weapon>.Instance());
    }

    public StateMachine<Weapon> GetFSM()
    {
        return weaponManager;
    }

    public override void Update()
    {
        // Updates and messages go straight to the state machine.
        weaponManager.Update();
    }

    public override bool HandleMessage(ref Telegram message)
    {
        return weaponManager.HandleMessage(ref message);
    }
}
