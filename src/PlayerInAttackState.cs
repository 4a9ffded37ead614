/*
 * Handles the player's ragdoll while attacks can land on it. Enter activates the ragdoll and
 * centers the camera on the root. Execute turns a new touch on the player's body into an
 * AttackToDrag message. OnMessage maps incoming messages to the stand-up, drag or end-game states.
 */
using UnityEngine;

// 这个类包含了与引擎交互的很多东西
public class PlayerInAttackState<entity_type> : State<entity_type> where entity_type:Player
{
	static PlayerInAttackState<entity_type> instance = null;
	
	private Animation playerAnimation;
	
	//射线
	private Camera myCamera;
	
	private int layerMask;
	public RaycastHit hit;  
	private Vector3 point;
	
	private RaycastHit hitRegister;
	public RaycastHit HitRegister
	{
		get
		{
			return hitRegister;
		}
		set
		{
			hitRegister = value;
		}
	}
	
	private int i;
	
	bool handleUserInput;
	
	private float distance = 1000;
	
	private PublicSenceData senceData;
	private PublicWeaponData weaponData;
	private PlayerInAttackState()
	{

	    myCamera = Camera.mainCamera;
		senceData = Camera.mainCamera.GetComponent<PublicSenceData>();
		weaponData = myCamera.GetComponent<PublicWeaponData>();
	}

    /// <summary>
    /// 单例实现
    /// </summary>
    public static new PlayerInAttackState<entity_type> Instance()
	{ 
		if (instance == null)
		{
			instance = new PlayerInAttackState<entity_type>();
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(PlayerInAttackState<Player>.instance);
		}

		return instance;
	}

	public override void ClearStateInstance ()
	{
		base.ClearStateInstance ();
		instance = null;
	}

	public override void Enter(entity_type player)
    {
		PlayerRagdollControl.Instance.ActiveRagdoll(senceData.player, true);
        
        
		// Touch raycasts in Execute hit layer 9 only.
		layerMask = 1 << 9;

        GlobalCameraManage.Instance.SetCameraMovePos(senceData.root.position);
        GlobalCameraManage.Instance.ShouldMoveHorizontal = true;
        GlobalCameraManage.Instance.MoveScreen = false;
        MoveScreen.SmoothMove = false;

	    handleUserInput = true;
    }
	
	public override void Execute(entity_type player)
	{
		if (!handleUserInput)
		{
			return;
		}
		if(ExecuteEnter.HandleTouch )
		{
			return;
		}
		// Only a touch in its Began phase that no other code has handled yet is tested.
		if(ExecuteEnter.CurrTouchPhase != TouchPhase.Began)
		{
			return;
		}

		if (!Physics.Raycast(myCamera.ScreenPointToRay(ExecuteEnter.FirstTouch.position), out hit, distance, layerMask))
		{
			return;
		}

		// The hit counts only for colliders tagged Player, root or collision.
		if(hit.collider.CompareTag("Player") || hit.collider.CompareTag("root") || hit.collider.CompareTag("collision") )
        {
            //**优化C4触发按钮逻辑
			if(weaponData.selectWeapon == PublicWeaponData.WeaponID.TimeBomb_id && ObjectPoolTimeBombItem.TimeBomeCount < 4 ||
               weaponData.selectWeapon == PublicWeaponData.WeaponID.C4BombsReal_id && CBombControl.Timer == 0 )
			{
				return;
			}
            // Marking the touch as handled stops the same touch from being processed again; the
            // dispatched message then moves the machine into PlayerDragState through OnMessage.
            ExecuteEnter.HandleTouch = true;
			
			DispatchMessage.Instance().MessageDispatch(0, 0, Message.AttackToDrag, 0, null);
        }
	}

	public override void Exit(entity_type player)
	{
        PlayerRagdollControl.Instance.CloseRagdoll(senceData.player);
        base.Exit(player);
		
		//Not Execute State
		handleUserInput = false;
	}
	
	public override bool OnMessage(entity_type player,ref Telegram message)
	{
		if(GameVar.UniqueSkillMode)
		{
			return false;
		}
		if (message.msg == Message.STAND_TO_STANDUP)
		{
			player.GetFSM().ChangeState(PlayerStandUpState<Player>.Instance());
			return true;
		}
		else if (message.msg == Message.Attack_To_StandUp)
		{
			player.GetFSM().ChangeState(PlayerStandUpState<Player>.Instance());
			return true;
		}
		else if (message.msg == Message.AttackToDrag)
		{
			player.GetFSM().ChangeState(PlayerDragState<Player>.Instance());
			return true;
		}
		else if (message.msg == Message.User_Input_Player)
		{
			// Unlike the branches that change state and return, this branch and the end-game
			// branch also pass the message to the base handler.
			handleUserInput = true;
		}
		else if( message.msg == Message.GameEndState )
        {
            player.GetFSM().ChangeState(GameEndState<Player>.Instance());
		}

        return base.OnMessage(player, ref message);
	}
}
