/*
 * Lets the player drag the ragdolled body. Enter switches on the ragdoll and user input, Execute
 * hands touches to DragRigidbody, and Exit resets DragRigidbody's flags and closes the ragdoll.
 * OnMessage moves the machine to the stand-up, in-attack or end-game states.
 */
using UnityEngine;

public class PlayerDragState<entity_type> : State<entity_type> where entity_type:Player
{
	bool handleUserInput;
	
	static PlayerDragState<entity_type> instance = null;
	
	private PublicSenceData senceData;
	//**玩家可能出现在旋转物体中，此时保证首次触控在有效区域
	private bool first = true;
	
	/// <summary>
	/// 单例实现
	/// </summary>
	public static new PlayerDragState<entity_type> Instance()
	{ // 参数为当前类类型
		if (instance == null)
		{
			instance = new PlayerDragState<entity_type>();
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(PlayerDragState<Player>.instance);
		}
		
		return instance;
	}
	
	private PlayerDragState()
	{
		senceData = Camera.main.GetComponent<PublicSenceData>();
	}
	public override void ClearStateInstance ()
	{
		base.ClearStateInstance ();
		instance = null;
	}
	public override void Enter(entity_type player)
	{
        base.Enter(player);
        
        PlayerRagdollControl.Instance.ActiveRagdoll(senceData.player, true);
		handleUserInput = true;
		// With first set, the next Execute runs without waiting for a new touch in its Began
		// phase.
		first = true;
		
		ExecuteEnter.handleTwoTouch = false;
	}
	
	public override void Execute(entity_type player)
	{

		if (DragRigidbody.InDrag)
		{
			// An active drag marks the touch as handled, so the early return below skips the rest
			// of Execute while the drag lasts.
			ExecuteEnter.HandleTouch = true;
		}
		if ( !handleUserInput )
		{
			return;
		}
		
		if(ExecuteEnter.HandleTouch )
		{
			return;
		}
		
		// After the first pass, only a touch that has just begun reaches the drag logic.
		if(!first && ExecuteEnter.CurrTouchPhase != TouchPhase.Began)
		{
			return;
		}
		first = false;


        base.Execute(player);
       
		GlobalCameraManage.Instance.MoveScreen = false;
		DragRigidbody.Instance.Execute(player);
	}

	/**
	 * 玩家状态防御时（攻击敌人触发防御），设置拖拽参数的默认值；
	 * 
	 */
	public override void Exit(entity_type player)	
	{
		DragRigidbody.Instance.isFirst = true;
		DragRigidbody.Instance.isStartCompare = false;
        DragRigidbody.Instance.inGround = true;

        PlayerRagdollControl.Instance.CloseRagdoll(senceData.player);
		
		//关闭执行
		handleUserInput = false;
	}

    //接受消息
	public override bool OnMessage (entity_type player,ref Telegram message)
	{
		if(GameVar.UniqueSkillMode)
		{
			// In unique skill mode every message is left unhandled.
			return false;
		}
		if (message.msg == Message.DRAG_TO_STANDUP)
		{
            // The state changes only when DragRigidbody allows it, but the message is consumed
            // either way.
            if (DragRigidbody.Instance.changeState)
            {
                player.GetFSM().ChangeState(PlayerStandUpState<Player>.Instance());
            }
            return true;
            
		}
        if (message.msg == Message.Stand_To_InAttack)
        {
            player.GetFSM().ChangeState(PlayerInAttackState<Player>.Instance());
            return true;
        }
        // These two branches act but still return false, and unlike the attack state, nothing here
        // falls through to the base handler.
        if (message.msg == Message.User_Input_Player)
        {
        	handleUserInput = true;
        }
		else if( message.msg == Message.GameEndState )
        {
            player.GetFSM().ChangeState(GameEndState<Player>.Instance());
		}
        else if (message.msg == Message.Attack_To_StandUp)
        {
			player.GetFSM().ChangeState(PlayerStandUpState<Player>.Instance());
			return true;
        }

        return false;
	}
}
