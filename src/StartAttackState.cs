/*
 * Player state that plays a single "Attack" clip and takes life off, then hands back to
 * StandState. Enter resets the fields, stops the ragdoll, starts "breathe" and sets aniIndex to 0.
 * The first Execute therefore starts "Attack" once, shows the boxing effect and lowers life. Every
 * frame the camera eases toward a point 2.5 units from the root and the player's rotation eases
 * toward identity. When the clip passes 95%, RUN_TO_STAND is sent and OnMessage changes to
 * StandState, whose Enter sees this state as the previous one. Exit sets the camera target back to
 * 5.5 units. It follows StandState's singleton pattern, message routing and touch-to-drag logic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StartAttackState<entity_type> : State<entity_type> where entity_type : Player
{//角色开始攻击状态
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
    /// 0 means "Attack" still has to be started; Execute sets it to -1 once started so the attack
    /// and life loss happen once per visit.
    /// </summary>
    private int aniIndex = -1;
    private float provoDur = 1.0f;
    private bool shouldRunAway;
    private float runAwayDur = 1.0f;
    private bool useGravity;
    private float runAwayTimer;
    public static bool walkToRun;

    /// <summary>
    /// Only reachable through Instance(); it captures scene data from Camera.main and sets the
    /// stand clip to half speed.
    /// </summary>
    private StartAttackState()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        playerAnimation = senceData.player_animation;
        playerAnimation.clip = senceData.stand;
        playerAnimation.wrapMode = WrapMode.Loop;
        playerAnimation[senceData.stand.name].speed = myAnimationSpeed;
        mainCamera = Camera.main.camera;
        maxDistance = 100f;
    }

    /// <summary>
    /// Shared per type argument, so each visit reuses the same fields and Enter has to reset them.
    /// </summary>
    private static StartAttackState<entity_type> instance = null;
    public override void ClearStateInstance()
    {
        base.ClearStateInstance();
        instance = null;
        StartAttackState<entity_type>.walkToRun = false;

    }
    /// <summary>
    /// Starts "breathe" first so there is a clip to cross-fade from when Execute starts "Attack".
    /// </summary>
    public override void Enter(entity_type player)
    {
        aniIndex = -1;
        provoPlay = false;
        provoTimer = 0;
        exitStand = false;
        playerAnimation = senceData.player_animation;
        PlayerRagdollControl.Instance.CloseRagdoll(senceData.player, false);
        playerAnimation.clip = senceData.stand;
        playerAnimation.wrapMode = WrapMode.Loop;
        if (!playerAnimation.isPlaying)
        {
            playerAnimation.Play("breathe");
        }
        else
        {
            playerAnimation.CrossFade("breathe");
        }
        Transform mySenceTransform = senceData.player;
        Transform mSenceWeaponTransform = senceData.weaponPos;
        if (mSenceWeaponTransform != null)
        {
            mSenceWeaponTransform.position = new Vector3(mSenceWeaponTransform.position.x, mSenceWeaponTransform.position.y, mySenceTransform.position.z);
        }

        aniIndex = 0;
    }
    public override void Execute(entity_type player)
    {//等待动画播放完毕后切换状态

        // Lerp weights of 3 and 10 times deltaTime move a fixed fraction of the remaining distance
        // each frame. At 60 fps that is about 5% for the camera and about 17% for the rotation.
        mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, senceData.root.position + new Vector3(0, 0, 2.5f), 3 * Time.deltaTime);
        senceData.player.rotation = Quaternion.Lerp(senceData.player.rotation, Quaternion.identity, 10 * Time.deltaTime);

        if (aniIndex == 0)
        {
      
            // Once mode lets "Attack" run to its end, which the 0.95 check below relies on.
            playerAnimation.wrapMode = WrapMode.Once;
            playerAnimation.CrossFade("Attack");
            aniIndex = -1;
            UIManageScene.Instance().ShowBoxingEffect(true);



            //掉血
            if (GameVar.GetMyLife() == 125)
            {
                // A life of exactly 125 is set straight to 100, skipping the random loss and the
                // blood effect.
                GameVar.SetMyLife(100);
            }
            else
            {
                // Integer Random.Range excludes 25, so the amount passed is between -15 and -24.
                int reduceBlood = -UnityEngine.Random.Range(15, 25);
                GameVar.SetMyLifeTarget(reduceBlood);
                
                //血减少特效
                if (GameRunUIManage.Instance != null)
                {
                    GameRunUIManage.Instance.ShowBloodEffect(reduceBlood);
                }
            }
         
        }

        // Sends RUN_TO_STAND on every frame while "Attack" is past 95%, until the state change
        // happens.
        if (playerAnimation["Attack"].normalizedTime > 0.95f)
        {
            DispatchMessage.Instance().MessageDispatch(0, 0, Message.RUN_TO_STAND, 0, null);
        }
        
        // Touch handling runs only for loaded levels below 7 and operate mode 0, as in StandState.
        if (UnityEngine.Application.loadedLevel < 7 && (int)WeaponVar.operateMode == 0)
        {
            StandToOtherState(player);
        }

    }

    public override void Exit(entity_type player)
    {
        // Sets the camera target back to 5.5 units from the root, undoing the closer framing that
        // Execute applied.
        GlobalCameraManage.Instance.SetCameraMovePos(senceData.root.position + new Vector3(0, 0, 5.5f));
        provoPlay = false;
        // Stop rewinds every clip, so the next visit's 0.95 check starts from the beginning of
        // "Attack".
        playerAnimation.Stop();
        handleUserInput = false;
    }
    /// <summary>
    /// Counts runAwayTimer up each frame; after runAwayDur seconds it sets walkToRun and sends
    /// RUN_TO_STAND, otherwise it keeps "breathe" playing.
    /// </summary>
    private void ShouldRunAway()
    {
        runAwayTimer += Time.deltaTime;
        if (runAwayTimer > runAwayDur)
        {
            shouldRunAway = false;
            walkToRun = true;
            DispatchMessage.Instance().MessageDispatch(0, 0, Message.RUN_TO_STAND, 0, null);

        }
        else
        {
            playerAnimation.CrossFade("breathe");
        }
    }

    /// <summary>
    /// Created on first call and registered with SwitchToSelectSceneMag so ClearStateInstance can
    /// drop it on scene change.
    /// </summary>
    public static StartAttackState<entity_type> Instance()
    {
        if (instance == null)
        {
            instance = new StartAttackState<entity_type>();
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(StartAttackState<Player>.instance);
        }
        return instance;
    }

    public override string ToString()
    {
        return "stand state";
    }

    /// <summary>
    /// Routes the same messages as StandState plus RUN_TO_STAND, which leads back to StandState;
    /// only the drag, walk and in-attack transitions return true.
    /// </summary>
    public override bool OnMessage(entity_type player, ref Telegram message)
    {
        if (message.msg == Message.STAND_TO_DRAG)
        {
            player.GetFSM().ChangeState(PlayerDragState<Player>.Instance());
            return true;
        }
        else if (message.msg == Message.RUN_FORREST_RUN)
        {
            player.GetFSM().ChangeState(PlayerWalkState<Player>.Instance());
            return true;
        }
        else if (message.msg == Message.Stand_To_InAttack)
        {
            player.GetFSM().ChangeState(PlayerInAttackState<Player>.Instance());
            return true;
        }
        else if ((int)message.msg == (int)Message.User_Input_Player)
        {
            handleUserInput = true;
        }
        else if (message.msg == Message.GameEndState)
        {
            player.GetFSM().ChangeState(GameEndState<Player>.Instance());           
        }
        else  
        {
            if (message.msg == Message.To_FaceHit)
            {
                player.GetFSM().ChangeState(PlayerFaceHitState<Player>.Instance());

            }
            else if (message.msg == Message.To_Smooth_Attack)
            {
                player.GetFSM().ChangeState(PlayerSmothAtkState<Player>.Instance());
            }
            else if (message.msg == Message.RUN_TO_STAND)
            {
                player.GetFSM().ChangeState(StandState<Player>.Instance());
            }
            
        }

        return false;
    }

    /// <summary>
    /// Starts a one-second RagdollSmothToAnimation blend into "breathe".
    /// </summary>
    private void CrossRagdoll()
    {
        RagdollSmothToAnimation.instance.CrossFadeAnim(playerAnimation, 1, "breathe");
        RagdollSmothToAnimation.instance.SetShouldStartUpdate(true);
    }

    /// <summary>
    /// Touch-to-drag check that is the same as StandState's. It needs a User_Input_Player message,
    /// an unclaimed touch that has just begun, and a layer 9 hit that is not UI, ground, weapon
    /// slot or roof.
    /// </summary>
    private void StandToOtherState(entity_type player)
    {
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
        if (!Physics.Raycast(mainCamera.ScreenPointToRay(touch.position), out hit, maxDistance, layerMask))
        {
            handleUserInput = false;
            return;
        }

        string hitLayer = hit.transform.tag;
        bool overNormalGround = false;

        if (UICamera.hoveredObject != null && UICamera.hoveredObject.CompareTag("UI"))
        {
            handleUserInput = false;
            ExecuteEnter.HandleTouch = true;
            return;
        }
        if (!hit.collider.CompareTag("ground") && !hit.collider.CompareTag("WeaponPos") && !hit.collider.CompareTag("Roof"))
        {

            if (Input.GetTouch(0).phase != TouchPhase.Began)
            {
                return;
            }

            // The ragdoll is on before the rigidbody test, so a kinematic or missing body leaves
            // it on without a drag request.
            PlayerRagdollControl.Instance.ActiveRagdoll(senceData.player, true);
            if (hit.rigidbody && !hit.rigidbody.isKinematic)
            {
                OpenZaxisMove(senceData.player);
            }
            else
            {
                return;
            }
            if (weaponData == null)
            {
                return;
            }
            // A time bomb with fewer than 4 items, or a C4 timer of exactly 0, blocks the drag.
            if ((weaponData.selectWeapon == PublicWeaponData.WeaponID.TimeBomb_id && (ObjectPoolTimeBombItem.TimeBomeCount < 4)) || (weaponData.selectWeapon == PublicWeaponData.WeaponID.C4BombsReal_id && (CBombControl.Timer == 0.0f)))
            {
                return;
            }
            // Claims the touch before sending STAND_TO_DRAG so the same touch is not handled
            // twice.
            ExecuteEnter.HandleTouch = true;
            DispatchMessage.Instance().MessageDispatch(0, 0, Message.STAND_TO_DRAG, 0, null);
        }
    }
    //封杀物体参与运动
    public void CloseZaxisMove(Transform bone)
    {
        // Stack walk over every descendant with children. Every rigidbody under bone, though not
        // bone itself, gets only FreezePositionZ.
        Stack<Transform> b_stack = new Stack<Transform>();
        Transform tmp = bone;
        b_stack.Push(tmp);
        while (tmp.childCount > 0 && b_stack.Count > 0)
        {
            for (int i = 0; i < tmp.childCount; i++)
            {
                if (tmp.GetChild(i).rigidbody)
                {
                    tmp.GetChild(i).rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;

                }
                if (tmp.GetChild(i).childCount > 0)
                {
                    b_stack.Push(tmp.GetChild(i));
                }
            }
            tmp = b_stack.Pop();
        }
    }


    public void OpenZaxisMove(Transform bone)
    {
        // Same walk as CloseZaxisMove, but sets each descendant rigidbody's constraints to None so
        // it can move along z again.
        Stack<Transform> b_stack = new Stack<Transform>();
        Transform tmp = bone;
        b_stack.Push(tmp);
        while (tmp.childCount > 0 && b_stack.Count > 0)
        {
            for (int i = 0; i < tmp.childCount; i++)
            {
                if (tmp.GetChild(i).rigidbody)
                {
                    tmp.GetChild(i).rigidbody.constraints = RigidbodyConstraints.None;

                }
                if (tmp.GetChild(i).childCount > 0)
                {
                    b_stack.Push(tmp.GetChild(i));
                }
            }
            tmp = b_stack.Pop();
        }
    }
}
