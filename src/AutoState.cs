/*
 * Runs the auto-shoot robot weapon as a singleton state of a weapon state machine. Enter fetches
 * the current weapon from PublicWeaponData; for the robot it hides the weapon and arms a shot. On
 * each Execute frame, a left click that is not over a UI object (other than the drag surface)
 * shows the robot and both guides. After 10 seconds the robot is hidden and armed again. Exit
 * hands the weapon back for recycling, and a TO_NULL_WEAPON message switches the machine to
 * NullWeaponState.
 */
using UnityEngine;
/*
 * 自动发射机器炮
 */
public class AutoState<entity_type> : State<entity_type> where entity_type : Weapon
{
    private AutoState()
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        senceData = Camera.main.GetComponent<PublicSenceData>();
    }

    private PublicWeaponData weaponData;
    private PublicSenceData senceData;
    private Transform weapon;
    /// <summary>
    /// Set in Enter and cleared in Exit, so other code can read whether this state is active.
    /// </summary>
    public static bool enterState = false;
    public static bool exitState;
    /// <summary>
    /// True while waiting for a click to fire; false while the robot is out and the 10-second timer
    /// runs.
    /// </summary>
    bool shot = false;
    float shotStartTime;

    private static AutoState<entity_type> instance = null;

    public override void Enter(entity_type player)
    {//enter时需要做的工作，如设置计时器，callwith等
        exitState = false;
        enterState = true;
        weapon = weaponData.GetWeapon();

        if (weaponData.selectWeapon == PublicWeaponData.WeaponID.AutoShootRobot_ID)
        {
            weapon.gameObject.SetActiveRecursively(false);
            shot = true;
        }
    }

    public override void Execute(entity_type player)
    {//状态激活时每frame执行的工作，如产生调度等
        switch (weaponData.selectWeapon)
        {
            case PublicWeaponData.WeaponID.AutoShootRobot_ID:
                if (shot)
                {
                    // Clicks over any hovered UI object except the one named DragDropSurface are
                    // ignored, so pressing buttons does not fire the robot.
                    if(Input.GetMouseButtonDown(0))
                    {
                        if (UICamera.hoveredObject != null && UICamera.hoveredObject.name != "DragDropSurface")
                        {
                            return;
                        }
                     
                        shot = false;
                        senceData.guideMagScp.SetGuide(WeaponOperateMode.Commond, weaponData.selectWeapon);
                        senceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person, weaponData.selectWeapon);
                        weapon.gameObject.SetActiveRecursively(true);
                        shotStartTime = Time.time;
                    }
                }
                else
                {
                    // Example: fired at Time.time 12.0, the robot is hidden and rearmed on the
                    // first frame at or after 22.0.
                    if (Time.time-shotStartTime >= 10)
                    {
                        weapon.gameObject.SetActiveRecursively(false);
                        shot = true;
                    }
                }
                break;
        }
        base.Execute(player);//这里也涉及到继承父类的执行程序，如果不需要执行该步骤则不需要调用
    }

    public override void Exit(entity_type player)
    {
        exitState = true;
        enterState = false;
        weaponData.RecycleWeapon(weapon);
        base.Exit(player);
    }

    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        if (message.msg == Message.TO_NULL_WEAPON)
        {
            player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
            SoundManage.Instance.StopLongClip();
        }
        return base.OnMessage(player, ref message);
    }

    ////清除状态静态类的成员，在物理场景销毁时调用
    public override void ClearStateInstance()
    {
        instance = null;
    }

    public static AutoState<entity_type> Instance()
    {
        // Returns null while ExecuteEnter.IsStopRun is set, so callers get no state then and no
        // instance is created.
        if (ExecuteEnter.IsStopRun) { return null; }

        if (instance == null)
        {
            instance = new AutoState<entity_type>();
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(AutoState<Weapon>.instance);
        }
        return instance;
    }
}
