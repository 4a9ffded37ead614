/*
 * Idle state of the player's state machine, kept as a single lazily created instance per type
 * argument. Enter stops the ragdoll, starts the "breathe" loop and picks a follow-up from the
 * previous state or static flags set by PlayerWalkState. Execute plays that follow-up, waits for
 * it to finish and then sends RUN_FORREST_RUN, which OnMessage turns into a change to
 * PlayerWalkState. Touch input is checked only after a User_Input_Player message. A touch that
 * lands on a non-kinematic body other than ground, weapon slot or roof turns the ragdoll on and
 * requests the drag state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StandState<entity_type>:State<entity_type> where entity_type:Player
{//角色等待时状态
	private Animation playerAnimation;
	private Camera mainCamera;
	private float maxDistance;
	public RaycastHit hit;
    public static bool weaponShouldDrag;
    public Vector3 point;
	private Vector3 tmpPoint;
	private Ray ray;
	private Touch touch;
	private bool handleUserInput;
	private PublicSenceData senceData;
	private PublicWeaponData weaponData;
	private float attackTimer;
	private bool attacked;
	private int rocketCount;
    private bool provoPlay;
    private float myAnimationSpeed = 0.5f;
    private float provoTimer;
    private bool exitStand;
    /// <summary>
    /// Selects the follow-up clip: 0 or 1 picks a one-shot idle clip, 2 or 3 a provoking clip, and
    /// -1 means none.
    /// </summary>
    private int aniIndex = -1;
    private float provoDur = 1.0f;
    private bool shouldRunAway;
    private float runAwayDur = 1.0f;
    private bool useGravity;
    private float runAwayTimer;
    public static bool walkToRun;

	/// <summary>
	/// Private, so the only way to get the state is Instance(); it reads Camera.main, and the stand
	/// clip is set to play at half speed.
	/// </summary>
	private StandState()
	{
		senceData=Camera.main.GetComponent<PublicSenceData>();
		weaponData = Camera.main.GetComponent<PublicWeaponData> ();
		playerAnimation=senceData.player_animation;
		playerAnimation.clip=senceData.stand;
		playerAnimation.wrapMode=WrapMode.Loop;
        playerAnimation[senceData.stand.name].speed = myAnimationSpeed;
		mainCamera=Camera.main.camera;
		maxDistance=100f;
	}

	private static StandState<entity_type>instance=null;
	public override void ClearStateInstance ()
	{
		base.ClearStateInstance ();
		instance = null;
        StandState<entity_type>.walkToRun = false;
      
	}
	/// <summary>
	/// Clears the per-visit fields first, because the same instance is reused on every entry.
	/// </summary>
	public override void Enter(entity_type player)
	{
        aniIndex = -1;
        provoPlay = false;
        provoTimer = 0;
        exitStand = false;
		playerAnimation = senceData.player_animation;
        PlayerRagdollControl.Instance.CloseRagdoll(senceData.player, false);
		playerAnimation.clip=senceData.stand;
		playerAnimation.wrapMode = WrapMode.Loop;
        if (!playerAnimation.isPlaying)
        {
            playerAnimation.Play("breathe");
        }
        else
        {
            playerAnimation.CrossFade("breathe");
        }
		Transform mySenceTransform=senceData.player;
		Transform mSenceWeaponTransform=senceData.weaponPos;
		// Moves the weapon slot onto the player's z while keeping its x and y.
		if (mSenceWeaponTransform != null) {
			mSenceWeaponTransform.position = new Vector3 (mSenceWeaponTransform.position.x, mSenceWeaponTransform.position.y, mySenceTransform.position.z);
		}

        if (player.GetFSM().GetPreviousState() is PlayerStandUpState<Player>)
        {
            GlobalCameraManage.Instance.SetCameraMovePos(senceData.root.position);
            GlobalCameraManage.Instance.ShouldMoveHorizontal = true;
            GlobalCameraManage.Instance.MoveScreen = false;
        }

        MoveScreen.SmoothMove = true;
        // In the small-game mode, outside its FPS and face variants, the state asks to walk again
        // on entry.
        if (ExecuteEnter.inSmallGameMode && !ExecuteEnter.inSGameFPS && !ExecuteEnter.inSGameFace)
        {    
                DispatchMessage.Instance().MessageDispatch(0, 0, Message.RUN_FORREST_RUN, 0, null);  
        }

        if (player.GetFSM().GetPreviousState() is StartAttackState<Player>)
        {
            PlayerWalkState<Player>.playStaAni = false;
            playerAnimation.wrapMode = WrapMode.Once;
            int minIndex = 0;
            int maxIndex = 2;
            // Random.Range with integers excludes the maximum, so this gives 0 or 1.
            aniIndex = UnityEngine.Random.Range(minIndex, maxIndex);
        }
        else if (!PlayerWalkState<Player>.playStaAni && !PlayerWalkState<Player>.playProvoAni && !PlayerWalkState<Player>.playRunAni)
        {
            DispatchMessage.Instance().MessageDispatch(0, 0, Message.RUN_FORREST_RUN, 0, null);
        }
        else if (PlayerWalkState<Player>.playStaAni)
        {
            PlayerWalkState<Player>.playStaAni = false;
            playerAnimation.wrapMode = WrapMode.Once;
            int minIndex = 0;
            int maxIndex = 2;
            aniIndex = UnityEngine.Random.Range(minIndex, maxIndex);
        }
        else if (PlayerWalkState<Player>.playProvoAni)
        {
            playerAnimation.CrossFade("breathe");
            PlayerWalkState<Player>.playProvoAni = false;
            int minIndex = 2;
            int maxIndex = 7;
            // Gives 2 or 3; the clip starts only after provoDur seconds of breathing.
            aniIndex = UnityEngine.Random.Range(2, 4);
            provoPlay = true;
            provoTimer = 0.0f;
        }
        else if (PlayerWalkState<Player>.playRunAni)   //回头
        {
            if (playerAnimation.isPlaying)
            {
                playerAnimation.CrossFade("breathe");
            }
            else
            {
                playerAnimation.Play("breathe");
            }
           
			shouldRunAway=true;
			// runAwayTimer is reset only when walkToRun is false. With runAwayDur at 1, a timer
			// left at 1.2 from an earlier visit makes the very next Execute send the walk message.
			if(!walkToRun)
			{
				runAwayTimer=0;
			}
        }

        // Points the camera mover at 5.5 units along z from the root.
        GlobalCameraManage.Instance.SetCameraMovePos(senceData.root.position + new Vector3(0, 0, 5.5f));
	}
	public override void Execute(entity_type player)
    {//等待动画播放完毕后切换状态
        // Resetting aniIndex to -1 makes the cross-fade to "impatient" or "tour" happen on one
        // frame only.
        if (aniIndex == 0)
        {
            playerAnimation.CrossFade("impatient");
            aniIndex = -1;
        }
        else if (aniIndex == 1)
        {
            playerAnimation.CrossFade("tour");
            aniIndex = -1;
        }

        if (provoPlay)
        {
            provoTimer += Time.deltaTime;
            // aniIndex is not reset on this path, so the provoking clip is cross-faded again every
            // frame after provoDur.
            if (provoTimer >= provoDur)
            {
                playerAnimation.wrapMode = WrapMode.Once;
                if (aniIndex == 2)
                {
                    playerAnimation.CrossFade("Beating");
                }
                else if (aniIndex == 3)
                {
                    playerAnimation.CrossFade("fury");
                }

            }
            else
            {
                playerAnimation.CrossFade("breathe");
            }
        }

		if(shouldRunAway)
		{
			ShouldRunAway();
		}

        // Any of the four follow-up clips passing 95% sends the walk message. Exit's Stop rewinds
        // clips, so an earlier visit's progress does not carry over.
        if (playerAnimation["impatient"].normalizedTime > 0.95f || playerAnimation["tour"].normalizedTime > 0.95f || playerAnimation["Beating"].normalizedTime > 0.95f || playerAnimation["fury"].normalizedTime > 0.95f)
        {
            DispatchMessage.Instance().MessageDispatch(0, 0, Message.RUN_FORREST_RUN, 0, null);
        }

		// Touch handling runs only for loaded levels below 7 and operate mode 0.
		if (UnityEngine.Application.loadedLevel < 7 && (int)WeaponVar.operateMode == 0)
		{
			StandToOtherState(player);
		}

	}

    public override void Exit(entity_type player)
    {
        provoPlay = false;
        // Stop halts and rewinds every clip on the component.
        playerAnimation.Stop();
        handleUserInput = false;
    }
    private void ShouldRunAway()
    {
        runAwayTimer += Time.deltaTime;
        if (runAwayTimer > runAwayDur)
        {
			shouldRunAway=false;
            walkToRun = true;
            DispatchMessage.Instance().MessageDispatch(0, 0, Message.RUN_FORREST_RUN, 0, null);      
        }
        else
        {
            playerAnimation.CrossFade("breathe");
        }
    }

	/// <summary>
	/// Created on first call and registered with SwitchToSelectSceneMag so the static instance can
	/// be cleared on scene change.
	/// </summary>
	public static StandState<entity_type>Instance()
	{
		if(instance==null)
		{
			instance=new StandState<entity_type>();
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(StandState<Player>.instance);
		}
		return instance;
	}
	
	public override string ToString()
	{
		return "stand state";
	}
	
	/// <summary>
	/// Returns true only for the drag, walk and in-attack transitions; the other handled messages
	/// act but still return false.
	/// </summary>
	public override bool OnMessage(entity_type player,ref Telegram message)
	{
		if(message.msg==Message.STAND_TO_DRAG)
		{
			player.GetFSM().ChangeState(PlayerDragState<Player>.Instance());
			return true;
		}else if(message.msg==Message.RUN_FORREST_RUN)
		{
			player.GetFSM().ChangeState(PlayerWalkState<Player>.Instance());
			return true;
		}else if (message.msg == Message.Stand_To_InAttack)
		{
			player.GetFSM().ChangeState(PlayerInAttackState<Player>.Instance());
			return true;
		}else if((int)message.msg==(int)Message.User_Input_Player)
		{
				handleUserInput=true;
		}else if(message.msg==Message.GameEndState)
		{
				player.GetFSM().ChangeState(GameEndState<Player>.Instance());
		}else{
			if (message.msg == Message.To_FaceHit)
			{
				player.GetFSM().ChangeState(PlayerFaceHitState<Player>.Instance());
				
			} else if (message.msg == Message.To_Smooth_Attack)
			{
				player.GetFSM().ChangeState(PlayerSmothAtkState<Player>.Instance());
			}
		}
		return false;
	}

    /// <summary>
    /// Hands the player to RagdollSmothToAnimation for a one-second blend into "breathe".
    /// </summary>
    private void CrossRagdoll()
    {
        RagdollSmothToAnimation.instance.CrossFadeAnim(playerAnimation, 1, "breathe");
        RagdollSmothToAnimation.instance.SetShouldStartUpdate(true);
    }
	
	
	
	private void StandToOtherState(entity_type player)
	{
		// Each step can end the check. It needs a pending User_Input_Player message, an unclaimed
		// touch, and a touch that has just begun.
		if (!handleUserInput)
		{
			return;
        }
        if (ExecuteEnter.HandleTouch)
        {//被其他函数修改---敲门完之后可以运行
            return;
        }
        if (ExecuteEnter.CurrTouchPhase != TouchPhase.Began)
        {
            return;
        }
		
		touch = ExecuteEnter.FirstTouch;
        int layerMask = 1 << 9;
        // Only layer 9 is hit, up to maxDistance; a miss drops the pending input so the next touch
        // needs a new message.
        if (!Physics.Raycast(mainCamera.ScreenPointToRay(touch.position), out hit, maxDistance, layerMask))
		{
			handleUserInput=false;
			return;
		}
		
		string hitLayer=hit.transform.tag;
		bool  overNormalGround=false;
		
        // A touch over a widget tagged "UI" is claimed and not used to drag.
        if (UICamera.hoveredObject != null && UICamera.hoveredObject.CompareTag("UI"))
        {
            handleUserInput = false;
            ExecuteEnter.HandleTouch = true;
            return;
        }
            if (!hit.collider.CompareTag("ground") && !hit.collider.CompareTag("WeaponPos") && !hit.collider.CompareTag("Roof"))
            {

                if(Input.GetTouch(0).phase != TouchPhase.Began)
                {
                    return;
                }
                
                // The ragdoll is switched on before the rigidbody check, so it stays on even when
                // the hit body is missing or kinematic.
                PlayerRagdollControl.Instance.ActiveRagdoll(senceData.player, true);
		if(hit.rigidbody&&!hit.rigidbody.isKinematic)
		{
		OpenZaxisMove(senceData.player);
		}else{
		return;
		}
		if(weaponData==null)
		{
			return;
		}
				// A selected time bomb with fewer than 4 items, or a C4 whose timer is exactly 0,
				// ends the check without dragging.
				if((weaponData.selectWeapon==PublicWeaponData.WeaponID.TimeBomb_id&&(ObjectPoolTimeBombItem.TimeBomeCount<4))||(weaponData.selectWeapon==PublicWeaponData.WeaponID.C4BombsReal_id&&(CBombControl.Timer==0.0f)))
				{
				return;
				}
				// Claiming the touch stops later handlers and later frames from acting on it
				// again.
				ExecuteEnter.HandleTouch = true;
				DispatchMessage.Instance().MessageDispatch(0, 0, Message.STAND_TO_DRAG, 0, null);
			}
	}
	//封杀物体参与运动
	public void CloseZaxisMove(Transform bone)
	{
		// Uses the same stack walk as below, but descends into every child with children. Every
		// rigidbody under bone, though not bone itself, gets only FreezePositionZ, which replaces
		// any constraints it had before.
		Stack<Transform>b_stack=new Stack<Transform> ();
		Transform tmp = bone;
		b_stack.Push (tmp);
		while (tmp.childCount>0&&b_stack.Count>0) {
			for(int i=0;i<tmp.childCount;i++)
			{
				if(tmp.GetChild(i).rigidbody)
				{
						tmp.GetChild(i).rigidbody.constraints=RigidbodyConstraints.FreezePositionZ;

				}
				if(tmp.GetChild(i).childCount>0)
				{
					b_stack.Push(tmp.GetChild(i));
				}
			}
			tmp=b_stack.Pop();
		}
	}
	

	public void OpenZaxisMove(Transform bone)
	{
		// Same traversal as CloseZaxisMove, but it clears all constraints on every descendant
		// rigidbody.
		Stack<Transform>b_stack=new Stack<Transform> ();
		Transform tmp = bone;
		b_stack.Push (tmp);
		while (tmp.childCount>0&&b_stack.Count>0) {
			for(int i=0;i<tmp.childCount;i++)
			{
				if(tmp.GetChild(i).rigidbody)
				{
						tmp.GetChild(i).rigidbody.constraints=RigidbodyConstraints.None;

				}
				if(tmp.GetChild(i).childCount>0)
				{
					b_stack.Push(tmp.GetChild(i));
				}
			}
			tmp=b_stack.Pop();
		}
	}
}
