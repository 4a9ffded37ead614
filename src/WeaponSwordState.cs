/*
 * Singleton weapon state for melee weapons, with separate handling for Board. Enter places the
 * weapon where the first touch's ray hits layer 13, with Board falling back to layer 11, and turns
 * on input handling. Execute keeps senceData.weaponPos in the root's z plane. For Board it
 * re-places or respawns the board as the touch goes on; other weapons are recycled and the state
 * is left when the touch ends. SwordAttack reports hits through SetAttackFlag, and a recorded hit
 * makes Execute call HelpStand.StandHandle on release or every 3 seconds.
 */
using UnityEngine;

public class WeaponSwordState<entity_type> : State<entity_type>
where entity_type : Weapon
{
    public static WeaponSwordState<entity_type> instance;

    /// <summary>
    /// Target angle given to BoardControl: +179 when the touch lands left of the root, -179
    /// otherwise.
    /// </summary>
    private const float EULER_Y = 179.0f;

    private Transform sword;
    private bool hasAttack;
    private bool handleUserInput;
    private Camera myMainCamera;

    private PublicWeaponData weaponData;
    private PublicSenceData senceData;
    /// <summary>
    /// Hold time a stationary touch has built up toward a new board. Starting at 0.8 makes the
    /// first respawn come 0.2 seconds into a hold; it is reset to 0 after each respawn.
    /// </summary>
    private float boardTimer = 0.8f;
    private WeaponSwordState()
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        senceData = Camera.main.GetComponent<PublicSenceData>();
        sword = weaponData.GetWeapon();
        // Runs on the first Instance() call, so the main camera's components and the StandState
        // point must be ready by then.
        sword.position = StandState<Player>.Instance().point;
        myMainCamera = Camera.main;
    }
    public void SetAttackFlag(bool attack)
    {
        hasAttack = attack;
    }
    public override void Enter(entity_type player)
    {
        base.Enter(player);

        Transform weaponPos = senceData.weaponPos;
        weaponPos.position = new Vector3(weaponPos.position.x, weaponPos.position.y, senceData.root.position.z);
        sword = weaponData.GetWeapon();
        RaycastHit hit;
        // On a miss, handleUserInput stays false, so Execute does nothing until a
        // User_Input_Weapon message turns it on.
        if (!Physics.Raycast(myMainCamera.ScreenPointToRay(ExecuteEnter.FirstTouch.position), out hit, 100f, 1 << 13))
        {
            if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Board_ID)
            {
                if (!Physics.Raycast(myMainCamera.ScreenPointToRay(ExecuteEnter.FirstTouch.position), out hit, 100f, 1 << 11))
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        sword.position = hit.point;
        if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Board_ID)
        {
            // Example: with the root at x = 2, a hit at x = 1.5 gives +179, and a hit at x = 2 or
            // more gives -179.
            if (hit.point.x < senceData.root.position.x)
            {
                sword.GetComponent<BoardControl>().targetEuler = EULER_Y;
            }
            else
            {
                sword.GetComponent<BoardControl>().targetEuler = -EULER_Y;
            }
        }
        MoveScreen.Instance.SetStopMoveScreen(true);
        handleUserInput = true;
    }
    private float timer;
    public override void Execute(entity_type player)
    {
        if (!handleUserInput)
        {
            return;
        }
        // Reached only after Enter hit something or a User_Input_Weapon message arrived.
        ExecuteEnter.HandleTouch = true;
        base.Execute(player);

        Vector3 velocity = senceData.weaponPos.position;
        // Reset to the root's z every frame before the Board offset. For Board, weaponPos
        // therefore sits at root z + 0.1 each frame instead of drifting forward.
        velocity.z = senceData.root.position.z;
        senceData.weaponPos.position = velocity;
        if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Board_ID)
        {

            senceData.weaponPos.position += Vector3.forward * 0.1f;
            if (ExecuteEnter.CurrTouchPhase == TouchPhase.Began)
            {
                RaycastHit hit;
                if (!Physics.Raycast(myMainCamera.ScreenPointToRay(ExecuteEnter.FirstTouch.position), out hit, 100f, 1 << 13))
                {
                    if (!Physics.Raycast(myMainCamera.ScreenPointToRay(ExecuteEnter.FirstTouch.position), out hit, 100f, 1 << 11))
                    {
                        return;
                    }
                }
                // A new touch keeps the current board when it is active and BoardControl reports
                // equal. Otherwise the board is fetched again and moved to the touch.
                if (sword.gameObject.active && sword.GetComponent<BoardControl>().equal)
                {
                    return;
                }
                senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);
                sword = weaponData.GetWeapon();
                sword.position = hit.point;
                if (hit.point.x < senceData.root.position.x)
                {
                    sword.GetComponent<BoardControl>().targetEuler = EULER_Y;
                }
                else
                {
                    sword.GetComponent<BoardControl>().targetEuler = -EULER_Y;
                }
            }
            else if (ExecuteEnter.CurrTouchPhase == TouchPhase.Stationary)
            {
                // A still touch respawns the board only while it is inactive, once per second of
                // accumulated hold time.
                if (!sword.gameObject.active)
                {
                    boardTimer += Time.deltaTime;
                    if (boardTimer >= 1)
                    {
                        boardTimer = 0;
                        RaycastHit hit;
                        if (!Physics.Raycast(myMainCamera.ScreenPointToRay(ExecuteEnter.FirstTouch.position), out hit, 100f, 1 << 13))
                        {
                            if (!Physics.Raycast(myMainCamera.ScreenPointToRay(ExecuteEnter.FirstTouch.position), out hit, 100f, 1 << 11))
                            {
                                return;
                            }
                        }

                        sword = weaponData.GetWeapon();
                        sword.position = hit.point;
                        if (hit.point.x < senceData.root.position.x)
                        {
                            sword.GetComponent<BoardControl>().targetEuler = EULER_Y;
                        }
                        else
                        {
                            sword.GetComponent<BoardControl>().targetEuler = -EULER_Y;
                        }
                    }
                }
            }

        }
        else if (ExecuteEnter.CurrTouchPhase == TouchPhase.Ended || ExecuteEnter.CurrTouchPhase == TouchPhase.Canceled)
        {
            // Non-Board weapons end on touch release: the weapon is recycled, the state is told to
            // leave and input handling stops. With a recorded hit, StandHandle runs once and the
            // flag is cleared. Board never reaches this branch.
            weaponData.RecycleWeapon(sword);
            DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_weapon, Message.TO_NULL_WEAPON, 0, null);
            handleUserInput = false;

            if (hasAttack)
            {
                HelpStand.instance.StandHandle(1, null);
                hasAttack = false;
                return;
            }
        }
        // While a hit stays recorded, StandHandle runs each time 3 seconds of frame time have
        // built up, and the timer then starts again from zero.
        if (hasAttack)
        {
            timer += Time.deltaTime;
            if (timer >= 3)
            {
                HelpStand.instance.StandHandle(1, null);
                timer = 0f;
            }
        }
    }
    public override void Exit(entity_type player)
    {
        base.Exit(player);
        // Only non-Board weapons are recycled on exit.
        if(weaponData.selectWeapon != PublicWeaponData.WeaponID.Board_ID)
        {
            weaponData.RecycleWeapon(sword);
        }
        MoveScreen.Instance.SetStopMoveScreen(false);
        handleUserInput = false;
    }
    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        if (message.msg == Message.TO_NULL_WEAPON)
        {
            player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
        }
        else if (message.msg == Message.User_Input_Weapon)
        {
            // Re-enables Execute after an Enter whose raycast missed.
            handleUserInput = true;
        }
        return base.OnMessage(player, ref message);
    }
    /// <summary>
    /// Lazy singleton registered with SwitchToSelectSceneMag; ClearStateInstance nulls it so the
    /// next call rebuilds it.
    /// </summary>
    public static WeaponSwordState<entity_type> Instance()
    {
        if (instance == null)
        {
            instance = new WeaponSwordState<entity_type>();
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(WeaponSwordState<Weapon>.instance);
        }
        return instance;
    }
    public override void ClearStateInstance()
    {
        base.ClearStateInstance();
        instance = null;
    }
}
