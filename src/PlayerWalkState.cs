/*
 * Walks the player along waypoints from PlayerRunPosManage and picks walk or run clips from the
 * ratio GameVar.GetLife()/GameVar.bossHealthy. It also dispatches the messages that end the walk.
 * Execute handles the X-key shortcut, an idle timer, a run-away timer and one-off life thresholds.
 * It then watches for a touch on a draggable object and computes a steering force with Arrive.
 * FixedUpdate pushes the player's rigidbody with that force, and a zero force means the waypoint
 * is reached, so the next one is taken. OnMessage maps dispatched messages to the next state, but
 * only outside small game mode.
 */
using UnityEngine;

public class PlayerWalkState<entity_type>:State<entity_type>where entity_type:Player
{
	/// <summary>
	/// Static flags raised when the idle timer or a life threshold fires; Enter clears playStaAni
	/// and playProvoAni, and ClearStateInstance clears all three.
	/// </summary>
	public static bool playStaAni;
	public static bool playProvoAni;
	public static bool playRunAni;
	float unAttackTimer;
	
	/// <summary>
	/// Seconds of walking, without running away, before Execute starts dispatching a stand or an
	/// attack.
	/// </summary>
	const float UNATK_TIME=7.0f;
	/// <summary>
	/// One-shot flags, one per life band; they are not reset in Enter, so each band fires at most
	/// once per instance.
	/// </summary>
	bool runFlagFir=true;
	bool dieFlagFir=true;
	bool isFirstHeal=true;
	bool isFirstLife=true;
	/// <summary>
	/// Upper life-ratio band: below 0.7 the isFirstHeal branch can fire.
	/// </summary>
	const float STATIC_HEAL_FIRST=0.7f;
	const float STATIC_HEAL_SEC=0.3f;
	
	const float STATIC_RUN_HEAL=0.5f;
	/// <summary>
	/// Lowest life-ratio band: below 0.1 the dieFlagFir branch takes priority.
	/// </summary>
	const float STATIC_RUN_HEAL_DIE=0.1f;
	

	Animation player_animation;
	AnimationClip walkclip;
	Transform playerTrans;
	RaycastHit hit;
	Vector3 target;
	
	Vector3 oldAugle;
	FuzzyLogicPlayerWeapon select;
	
	/// <summary>
	/// Arrive treats the waypoint as reached when both the x and z offsets are within 0.3.
	/// </summary>
	const float miniDist=0.3f;
	
	/// <summary>
	/// Gain applied to the velocity error, together with the rigidbody's mass, in Arrive.
	/// </summary>
	const float multiplier=10.0f;   
	
	const float force=100;

    float runAwayTimer;
    /// <summary>
    /// Seconds of running away before walkToRun is cleared and StartAttack is sent.
    /// </summary>
    float runAwayDur=15;
    public bool cameraShouldRotateForWalk;
	
	
	public RaycastHit weaponHit;

	#region member
	float timeCount;
	
	Camera camera;
	RaycastHit rayhit;
	public RaycastHit dragRagHit;
	
	bool handleUserInput;
	Touch touch;
	#endregion
	
		Vector3 pushForce;
	
	
	/// <summary>
	/// The integer value divides the distance in Arrive, so fast (3) gives a lower desired speed
	/// than slow (1) at the same distance.
	/// </summary>
	public enum Deceleration
	{ 
		fast=3, 
		normal=2, 
		slow=1 
	};



	PublicSenceData senceData;

	PublicWeaponData weaponData;
	NavMeshAgent agent;
	bool agentMove=false;

	PlayerRunPosManage posManage;
	/// <summary>
	/// Overwritten in Arrive: 3 while running away, 2 otherwise.
	/// </summary>
	float maxSpeed=2.0f;
   /// <summary>
   /// Static waypoint index, zeroed only in the constructor and then taken from
   /// PlayerRunPosManage.current after each GetNextPos call.
   /// </summary>
   static int posIndex;


	PlayerWalkState ()
	{
		senceData=Camera.main.GetComponent<PublicSenceData>();
		weaponData=Camera.main.GetComponent<PublicWeaponData>();
		walkclip=senceData.walk;
		player_animation=senceData.player_animation;
		// Walk clip speed starts at 1; Execute later sets the walk clips to 1.5.
		player_animation[walkclip.name].speed=1.0f;
		playerTrans=senceData.player;
		camera=Camera.main;
		posIndex=0;
	}
	
	private static PlayerWalkState<entity_type> instance=null ;
	
	public override void ClearStateInstance ()
	{
		base.ClearStateInstance ();
	
		// posIndex is not reset here, so a rebuilt instance resumes from the last waypoint index.
		PlayerWalkState<entity_type>.instance=null; 	
	
		playStaAni=false;
	 	playProvoAni=false;
		playRunAni=false;
		
		return;
	}

	public override void Enter (entity_type player)
	{

		playStaAni=false;
		playProvoAni=false;
		
		if(ExecuteEnter.inSmallGameMode && !ExecuteEnter.inSGameFPS)
		{
			// A GameObject named PlayerRunPos with a PlayerRunPosManage component must be in the
			// scene; GameObject.Find returns null otherwise.
			posManage=GameObject.Find("PlayerRunPos").GetComponent<PlayerRunPosManage>();
		}else
		{
			posManage=GameObject.Find("PlayerRunPos").GetComponent<PlayerRunPosManage>();
		}
		
		if(!ExecuteEnter.inSmallGameMode)
		{
			player_animation.wrapMode=WrapMode.Loop;
			if(StandState<Player>.walkToRun)
			{
				player_animation.CrossFade("runaway");
			}else
			{
				// A ratio of 1 or more plays walk_on, 0.5 plays walk, and 0.3 or less plays
				// walk_Angry.
				float ratio=GameVar.GetLife()/GameVar.bossHealthy;
				if(ratio>= 1.0f)
				{
			
					player_animation.CrossFade("walk_on");
				}
				else if(ratio>0.3 && ratio<1.0f)
				{
					
					player_animation.CrossFade("walk");
				}
				else if( ratio<=0.3 )
				{
				
					player_animation.CrossFade("walk_Angry");
				}	
			}
			
			target=posManage.GetNextPos(posIndex).position;
			// The manager decides how the index advances; it is read back rather than incremented
			// here.
			posIndex=PlayerRunPosManage.current;
		}else
		{
		
			player_animation.clip=player_animation["runaway"].clip;	
			player_animation.wrapMode=WrapMode.Loop;
			player_animation.CrossFade("runaway");
			
					target=posManage.GetNextPos(posIndex).position;
			posIndex=PlayerRunPosManage.current;
		}

		
		// The camera follows while walking, and Exit turns this off again.
		GlobalCameraManage.Instance.cameraFollow=true;
		MoveScreen.SmoothMove=true;
		
		unAttackTimer=0;
		pushForce=Vector3.zero;
		
		if(agentMove)
		{
			agent.destination=target;
		}
		
	}

	public override void Execute (entity_type player)
	{
		// The X-key shortcut starts an attack and skips everything else this frame.
		if(Input.GetKey(KeyCode.X))
		{	
			DispatchMessage.Instance().MessageDispatch(0,0,Message.StartAttack,0.0,null);	
			return;
		}

			
		
	
		if(!StandState<Player>.walkToRun)
		{
					unAttackTimer+=Time.deltaTime;
					
					if(unAttackTimer>UNATK_TIME)
					{
						playStaAni=true;
						
						// Once 7 seconds have passed, there is a 30% chance of a stand and a 70%
						// chance of an attack.
						if(UnityEngine.Random.value<0.3f)
						{
							DispatchMessage.Instance().MessageDispatch(0,0,Message.RUN_TO_STAND,0.0,null);	
						}else
						{
							DispatchMessage.Instance().MessageDispatch(0,0,Message.StartAttack,0.0,null);		
						}						
					}
		}else
		{
				//take care of run away from sense
				runAwayTimer+=Time.deltaTime;	
				if(runAwayTimer>runAwayDur)
				{
					// Clearing walkToRun returns later frames and Arrive to walking speed.
					StandState<Player>.walkToRun=false;
					playRunAni=false;
					runAwayTimer=0;	
        		   DispatchMessage.Instance().MessageDispatch(0,0,Message.StartAttack,0.0,null);	
				}
		}
		
		// Only the lowest matching band is checked, with a 50/50 stand-or-attack roll. A ratio of
		// 0.05 hits the 0.1 band and 0.2 the 0.3 band. A ratio of 0.4 hits the 0.5 band and 0.6
		// the 0.7 band. A drop straight from 0.8 to 0.05 never fires the upper bands.
		if(GameVar.GetLife()/GameVar.bossHealthy <STATIC_RUN_HEAL_DIE)
		{
			if(dieFlagFir)
			{
				dieFlagFir=false;
				playRunAni=true;
						if(UnityEngine.Random.value<0.5f)
						{
							DispatchMessage.Instance().MessageDispatch(0,0,Message.RUN_TO_STAND,0.0,null);	
						}else
						{
							DispatchMessage.Instance().MessageDispatch(0,0,Message.StartAttack,0.0,null);		
						}					
			}
		}else
		
		if(GameVar.GetLife()/GameVar.bossHealthy <0.3f)
		{
			if(isFirstLife)
				{
				isFirstLife=false;
				playProvoAni=true;
				if(UnityEngine.Random.value<0.5f)
						{
						DispatchMessage.Instance().MessageDispatch(0,0,Message.RUN_TO_STAND,0.0,null);	
						}else
						{
							DispatchMessage.Instance().MessageDispatch(0,0,Message.StartAttack,0.0,null);		
						}						
				}
		}else
		
		if(GameVar.GetLife()/GameVar.bossHealthy< 0.5f)
		{
				if(runFlagFir)
					{
					runFlagFir=false;
					playRunAni=true;
							if(UnityEngine.Random.value<0.5f)
						{
							DispatchMessage.Instance().MessageDispatch(0,0,Message.RUN_TO_STAND,0.0,null);	
						}else
						{
							DispatchMessage.Instance().MessageDispatch(0,0,Message.StartAttack,0.0,null);		
						}						
				}
		}else
		
		if(GameVar.GetLife()/GameVar.bossHealthy < STATIC_HEAL_FIRST)
			{
				if(isFirstHeal)
				{
				isFirstHeal=false;
				playProvoAni=true;
				if(UnityEngine.Random.value<0.5f)
						{
							DispatchMessage.Instance().MessageDispatch(0,0,Message.RUN_TO_STAND,0.0,null);	
						}else
						{
							DispatchMessage.Instance().MessageDispatch(0,0,Message.StartAttack,0.0,null);		
						}						
				}


		}
		
		if(!ExecuteEnter.inSmallGameMode)
		{
			if(!StandState<Player>.walkToRun)
			{
				
				// The clip is refreshed every frame at speed 1.5, so it follows life changes
				// during the walk.
				player_animation.wrapMode=WrapMode.Loop;
				float ratio=GameVar.GetLife()/GameVar.bossHealthy;
				if(ratio==1.0f)
				{
					player_animation["walk_on"].speed=1.5f;
					player_animation.CrossFade("walk_on");
				}
				else if(ratio>0.3 && ratio<1.0f)
				{
					player_animation["walk"].speed=1.5f;
					player_animation.CrossFade("walk");
				}
				else if( ratio<=0.3 )
				{
					player_animation["walk_Angry"].speed=1.5f;
					player_animation.CrossFade("walk_Angry");
				}
			}else
			{
					player_animation.wrapMode=WrapMode.Loop;
					player_animation.CrossFade("runaway");
			}
		}
				
		Vector3 toTarget=target-playerTrans.position; 

		// A drag starts only on a touch that began this frame and whose ray hits layer 9.
		if(!ExecuteEnter.inSmallGameMode && ChangeToDrag())
		{
			if(ThirdGuideUI.inGuide)
			{
				return;
			}
			
			//if had no time bomb can place
			
			if( 
		   		(weaponData.selectWeapon==PublicWeaponData.WeaponID.TimeBomb_id  &&
		   		 ObjectPoolTimeBombItem.TimeBomeCount<4) 
		   			||
		   		(weaponData.selectWeapon==PublicWeaponData.WeaponID.C4BombsReal_id  &&
		   		 CBombControl.Timer==0) 
		   			)
			{
			    return;
			}
			
			
			ExecuteEnter.HandleTouch=true;
			// The message comes back through OnMessage as RUN_TO_DRAG, which switches to
			// PlayerDragState.
			DispatchMessage.Instance().MessageDispatch(player.GetID(),0,Message.RUN_TO_DRAG,0.0,null);
			return ;
		}
		
		// The force is recomputed each frame here and only applied in FixedUpdate.
		if(!agentMove)
		pushForce=Arrive(target,Deceleration.slow);
		
		if(!ExecuteEnter.inSmallGameMode &&agentMove)
		{
			oldAugle=playerTrans.eulerAngles;
			playerTrans.LookAt(target);
			// Turns the yaw at most 5 degrees per frame toward the target and keeps pitch and roll
			// at zero.
			playerTrans.eulerAngles=new Vector3(0,Mathf.MoveTowardsAngle(oldAugle.y,playerTrans.eulerAngles.y,5.0f),0);
			
			if(agent.remainingDistance<0.1f)
			{
				target=posManage.GetNextPos(posIndex).position;
				posIndex=PlayerRunPosManage.current;
				agent.destination=target;
				return ;
			}			
		}
		
		// A zero force means Arrive judged the waypoint reached, or the distance was zero, so the
		// next waypoint is fetched.
		if(!agentMove && pushForce==Vector3.zero )
		{
			if(ExecuteEnter.inSmallGameMode)
			{
				target=posManage.GetNextPos(posIndex).position;
				posIndex=PlayerRunPosManage.current;
				return ;
			}
			
			//reach the target  give it a new target
			target=posManage.GetNextPos(posIndex).position;
			posIndex=PlayerRunPosManage.current;
			return ;
		}
	}
	


	public override void FixedUpdate (entity_type player)
	{
		if(!agentMove)
		{
			// Applied on every physics step using the latest force from Execute.
			playerTrans.rigidbody.AddForce(pushForce);
		}
	}
	


	public override void Exit (entity_type player)
	{
		// Undoes the camera follow and loop mode set while walking.
		GlobalCameraManage.Instance.cameraFollow=false;
			player_animation.wrapMode=WrapMode.Once;
		player_animation.Stop();
			cameraShouldRotateForWalk=false;
			
		GlobalCameraManage.Instance.MoveScreen=false;
		handleUserInput=false;
		
		if(agentMove)
			agent.Stop();
	}


	public static PlayerWalkState<entity_type> Instance()
	{
		if(instance==null)
		{
			instance=new PlayerWalkState<entity_type>();
			
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(PlayerWalkState<Player>.instance);
		}
		
		return instance;
	}

	public override bool OnMessage (entity_type player,ref Telegram message)
	{
		// In small game mode every message is ignored and false is returned.
		if(!ExecuteEnter.inSmallGameMode)
		{
			if(message.msg==Message.RUN_TO_STAND)
			{
				player.GetFSM().ChangeState(StandState<Player>.Instance());
			}else
			if(message.msg==Message.RUN_TO_DRAG)
			{
				player.GetFSM().ChangeState(PlayerDragState<Player>.Instance());
			}else
			if(message.msg==Message.Stand_To_InAttack)
			{
				player.GetFSM().ChangeState(PlayerInAttackState<Player>.Instance());
				
				// Only Stand_To_InAttack reports the message as handled.
				return true;
			}else
			if(message.msg==Message.User_Input_Player)
			{
				handleUserInput=true;
				// Stores the touch used by the raycasts in ContinueWalk and ChangeToDrag.
				touch=ExecuteEnter.FirstTouch;
			}else
			if(message.msg==Message.GameEndState){
					
					player.GetFSM().ChangeState(GameEndState<Player>.Instance());
					return false;
			}
			else
			if(message.msg==Message.To_Smooth_Attack )
			{
				//set up a smooth time attack state
				player.GetFSM().ChangeState(PlayerSmothAtkState<Player>.Instance() );	
			}
			else
			if(message.msg==Message.StartAttack)
			{
				player.GetFSM().ChangeState(StartAttackState<Player>.Instance() );
			}
			
		}
		return false;
	}	
	
	#region detectTap
	bool ContinueWalk()
	{
		if(ExecuteEnter.CurrTouchPhase!=TouchPhase.Began)
			return false;
		
		
		int mask=1<<11;
		// Raycasts up to 100 units against layer 11 only.
		if(	!Physics.Raycast(camera.ScreenPointToRay( touch.position ),out rayhit,100.0f,mask) )
			return false;
		
		// A hit tagged Roof counts only while the camera manager reports the player on the roof.
		if(rayhit.collider.CompareTag("Roof")&&!GlobalCameraManage.Instance.PlayerInRoof())
			return false;
		
		return true;
	}
	
	#endregion
	
	#region dragWeapon or tool
	bool ChangeToDrag()
	{
		if(ExecuteEnter.CurrTouchPhase!= TouchPhase.Began)
			return false;
		
	
		int mask= 1<<9;
		// Raycasts up to 100 units against layer 9, and keeps the hit for later use.
		if(	!Physics.Raycast(camera.ScreenPointToRay(  touch.position ),out dragRagHit,100.0f,mask))
			return false;
		
		// Also requires Unity's first touch to be in its Began phase.
		if(Input.GetTouch(0).phase!=TouchPhase.Began)
			return false;
	
		return true;
		
	}
	#endregion
	
	
	
	
	/// <summary>
	/// A vehicle  controller
	/// </summary>
	/// <param name="target">
	/// Target position
	/// A <see cref="Vector3"/>
	/// </param>
	/// <param name="deceleration">
	/// Deceleration rate
	/// A <see cref="Deceleration"/>
	/// </param>
	public Vector3 Arrive(Vector3 target,Deceleration deceleration)
	{
		// Example: at distance 0.6 with slow, speed is 0.6 / (1 × 0.3) = 2, which equals the
		// walking cap of 2. At distance 0.3 with fast, speed is 0.3 / 0.9 ≈ 0.33. The force is
		// (desired velocity − current velocity) × mass × 10.
		Vector3 distVectory=target-playerTrans.position;
		float dist=distVectory.magnitude;
		 
		if (dist>0 )
		{
			if(StandState<Player>.walkToRun)
			{
				 maxSpeed=3;
			}else
			{
				maxSpeed=2;
			}
			
			
			// Only the horizontal offsets decide arrival, although the vertical offset still
			// counts toward dist.
			if( Mathf.Abs(distVectory.x)>miniDist ||Mathf.Abs(distVectory.z)>miniDist  )
			{
			
			const float DecelerationTweaker=0.3f;
			float speed=dist/((int)deceleration*DecelerationTweaker);
			speed=speed < maxSpeed? speed:maxSpeed;
			Vector3 desiredVelocity=distVectory/dist*speed;
			
			Vector3 accel=(desiredVelocity-playerTrans.rigidbody.velocity)*playerTrans.rigidbody.mass*multiplier;
			
			oldAugle=playerTrans.eulerAngles;
			playerTrans.LookAt(target);
			playerTrans.eulerAngles=new Vector3(0,Mathf.MoveTowardsAngle(oldAugle.y,playerTrans.eulerAngles.y,5.0f),0);
			
			
			return accel;
			}
			
		}
		// Zero is returned both at zero distance and when the player is within miniDist on x and
		// z.
		return Vector3.zero;
	}
}
