/*
 * Plays the stand-up clip after a ragdoll fall and decides when the player may attack again. Enter
 * switches the ragdoll off and picks up_b or up_F from which way the root's right axis points. It
 * starts RagdollSmothToAnimation blending into that clip and parks the camera at the root. Execute
 * opens the canAttack gate after a short, partly random delay. OnMessage moves on to StandState,
 * GameEndState or PlayerInAttackState, and refuses attack requests while the gate is shut unless a
 * blunt or throw-weapon flag is up.
 */
using UnityEngine;

public class PlayerStandUpState<entity_type>: State<entity_type> where entity_type:Player
{
	/// <summary>
	/// First wait is 0.5 seconds; each time m_time passes it, it is re-rolled between 0.6 and 1.2
	/// seconds and is not reset by Enter.
	/// </summary>
	float dur=0.5f;
	void ChangeToStandState(entity_type player)
	{
		if(m_time>=timer)
		{
		}
	}
	

	Animation player_animation;
	PublicSenceData senceData;
	PlayerStandUpState ()
	{
		
		// The named animation states up_F and up_b must exist on the player's Animation when the
		// first instance is built.
		senceData=Camera.main.GetComponent<PublicSenceData>();
		player_animation=senceData.player_animation;
		player_animation.clip=senceData.standUp;
		player_animation.wrapMode=WrapMode.Once;
		player_animation["up_F"].speed=1.1f;
		player_animation["up_b"].speed=2.0f;
	
		timer=3;
		player=senceData.player;
	}

	private static PlayerStandUpState<entity_type> instance=null ;
	
	public override void ClearStateInstance ()
	{
		base.ClearStateInstance ();
		PlayerStandUpState<entity_type>.instance=null; 
		return;
	}
	float m_time;
	float timer;
	Transform player;
	public static bool canAttack;
	public override void Enter (entity_type _player)
	{
	//现在播放站立动画 角色正方向朝摄像机
		
		PlayerRagdollControl.Instance.CloseRagdoll(senceData.player,false);
		 // Speeds are reapplied on every entry, and up_F's 1.8 replaces the 1.1 set in the
		 // constructor.
		 player_animation["up_b"].speed=2.0f;
		 player_animation["up_F"].speed=1.8f;
		player_animation.clip=senceData.standUp;
		player_animation.wrapMode=WrapMode.Once;

		// A positive dot product means the root's right axis points upward; that pose gets up_b
		// with a 1.8 second blend, and any other pose gets up_F with 1.6 seconds.
		if(Vector3.Dot( Vector3.up,senceData.root.transform.right )>0 )
		{
			
			RagdollSmothToAnimation.instance.SetShouldStartUpdate( true );
			RagdollSmothToAnimation.instance.CrossFadeAnim(player_animation,1.8f,"up_b");
		
		}else
		{
			RagdollSmothToAnimation.instance.SetShouldStartUpdate( true );
			RagdollSmothToAnimation.instance.CrossFadeAnim(player_animation,1.6f,"up_F");
		}
		
		RagdollSmothToAnimation.instance.SetShouldStartUpdate( true );
		// Resetting m_time makes Execute's attack delay count from this entry.
		m_time=0;
		
		//修改摄像机，面朝镜头站立
		GlobalCameraManage.Instance.SetCameraMovePos(senceData.root.transform.position);
		GlobalCameraManage.Instance.ShouldMoveHorizontal=true;
		GlobalCameraManage.Instance.MoveScreen=false;
		MoveScreen.SmoothMove=false;
		
		GlobalCameraManage.Instance.cameraFollow=false;
		
	
		
				// Attacks stay blocked until Execute opens the gate.
				canAttack=false;

	}

	
	public override void Execute (entity_type player)
	{
	
		// On a first run canAttack opens after 0.5 seconds and dur is re-rolled, for example to
		// 0.9. A later entry with m_time back at zero then waits 0.9 seconds.
		m_time+=Time.deltaTime;
		if(m_time>dur)
		{
			dur=Random.Range(0.6f,1.2f);

			canAttack=true;
		}
	}
	
	
	public override void Exit (entity_type player)
	{
		// The blend helper is stopped and the clip halted on every exit, including exits to
		// GameEndState.
		RagdollSmothToAnimation.instance.SetShouldStartUpdate( false);
	
		player_animation.Stop();
	}

	public override bool OnMessage (entity_type player,ref  Telegram message)
	{	
		// Handled before the chain below, and this is the only message that returns true.
		if(message.msg==Message.STANDUP_TO_STAND)
		{
			player.GetFSM().ChangeState(StandState<Player>.Instance());	
			return true;
		}		
		
		if(message.msg==Message.GameEndState){
			player.GetFSM().ChangeState(GameEndState<Player>.Instance());
			
		}else
		if(message.msg==Message.Stand_To_InAttack )
		{
			// Refused only when the gate is shut and neither the blunt flag nor the throw-weapon
			// flag is raised.
			if(!canAttack&&!NullWeaponState<Weapon>.inBlunt&&!ThrowWeaponCreateState<Weapon>.inThrowWeapon)
			{
				return false;
			}		
			RagdollSmothToAnimation.instance.SetShouldStartUpdate(false);
			RagdollSmothToAnimation.instance.smoothAmount=0;
			player.GetFSM().ChangeState(PlayerInAttackState<Player>.Instance());	
			// StandHandle is called only for Stand_To_InAttack, not for To_Smooth_Attack.
			HelpStand.instance.StandHandle(1.0f,null,0);
		}else
		if( message.msg==Message.To_Smooth_Attack)
		{
			
			if(!canAttack&&!NullWeaponState<Weapon>.inBlunt&&!ThrowWeaponCreateState<Weapon>.inThrowWeapon)
			{
				return false;
			}		
		
			RagdollSmothToAnimation.instance.SetShouldStartUpdate(false);
			RagdollSmothToAnimation.instance.smoothAmount=0;
			player.GetFSM().ChangeState(PlayerInAttackState<Player>.Instance() );	
		}

		// Every message except STANDUP_TO_STAND reports false, including the ones that changed
		// state.
		return false;
	}
	

	#region culture 
	public static PlayerStandUpState<entity_type> Instance()
	{
		if(instance==null)
		{
			instance=new PlayerStandUpState<entity_type>();
			
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(PlayerStandUpState<Player>.instance);
		}
		
		return instance;
	}
	#endregion 

}
