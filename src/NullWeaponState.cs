/*
 * Handles the idle state of a weapon state machine. It maps the selected weapon ID to the message
 * for that weapon's family. Each frame it decides whether to send that message: directly for auto,
 * combo and first-person weapons, or only after a screen tap raycast hits a valid target. One
 * lazily built instance per closed generic type holds the lookup table. Public static flags (trap
 * wall, blunt, drag, first throw, last hit) stay readable by other code. OnMessage answers
 * dispatched messages by switching the owner's state machine; User_Input_Weapon arms the tap
 * handling that Execute consumes, and Exit disarms it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic ;

public class NullWeaponState<entity_type> : State<entity_type> where entity_type : Weapon {
	
	/// <summary>
	/// Created lazily by Instance and reset by ClearStateInstance. Because it is static in a
	/// generic class, each entity_type gets its own copy.
	/// </summary>
	private static NullWeaponState<entity_type> instance = null;
	private Camera mainCamera ;
    private PublicSenceData senceData ;
    private PublicWeaponData weaponData ;
	
	/// <summary>
	/// Euler angles given to the main camera when a sword, grenade or trap wall switches the
	/// operate mode in first-person mode.
	/// </summary>
	private  Vector3     cameraEuler = new Vector3(2.220001f , 180 , 0);
	/// <summary>
	/// 武器类型对应武器ID
	/// </summary>
	public Dictionary<PublicWeaponData.WeaponID , Message>   weaponIDToMeg ;

	/// <summary>
	/// Parallel to weaponArr: entry j is the message for every ID in weaponArr[j], so it must keep
	/// the same order and have at least as many entries.
	/// </summary>
	private Message[]  messageArr = { Message.NULL_TO_AK , Message.TO_SWORD , 
		Message.To_ThrowWeapon , Message.HandledWeapon , Message.FlyCutterState , 
	    Message.BowArrowState   , Message.BluntState        };
	
	/// <summary>
	/// www中存储的武器类型
	/// </summary>
	private PublicWeaponData.WeaponID[][]  weaponArr = { WeaponVar.gunID ,
		                  WeaponVar.coldWeaponID , WeaponVar.throwWeaponID  , 
		                  WeaponVar.handledWeaponID , WeaponVar.flyWeaponID , 
	                      WeaponVar.bowTypeWeaponID , WeaponVar.bluntWeaponID } ;
	
	/// <summary>
	/// 除了上面几种，需要特殊对待的武器
	/// </summary>
	private Message[]  otherMessage = { Message.HandledWeapon  , 
	     Message.TO_TRAP_WALL , Message.To_NBOMB ,  Message.AutoState ,
	     Message.AutoState  , Message.AutoState , Message.TO_TRAP_WALL , Message.WindState ,
	     Message.ForceAwakeState , Message.ThunderState , Message.AeroliteState  , 
	     Message.AeroliteState , Message.TO_TRAP_WALL } ;
	
	/// <summary>
	/// Paired by index with otherMessage: otherWeaponArr[i] maps to otherMessage[i], so
	/// otherMessage needs at least as many entries. Repeated messages there let several weapons
	/// share one state.
	/// </summary>
	private PublicWeaponData.WeaponID[]  otherWeaponArr = WeaponVar.otherWeaponID ;

    /// <summary>
    /// Reach, in world units, of every raycast in Execute.
    /// </summary>
    private float maxDistance = 100;
    private int count ;

	/// <summary>
	/// Private, so instances only come from Instance(). It reads the scene and weapon data
	/// components from the main camera, so a main camera carrying them must exist at first use.
	/// </summary>
	private NullWeaponState() {
		senceData    = Camera.main.GetComponent<PublicSenceData>() ;
        weaponData  = Camera.main.GetComponent<PublicWeaponData>() ;
		weaponIDToMeg = new Dictionary<PublicWeaponData.WeaponID, Message>() ;

		// The group table is added first, then the one-to-one table. An ID that appears twice
		// anywhere makes Dictionary.Add throw and aborts construction.
		AddWeaponID(weaponArr, messageArr ) ;

		AddWeaponID(otherWeaponArr , otherMessage ) ;

		// Found once by path here; Enter, Execute and OnMessage then toggle this object's
		// visibility.
		firstPerson = GameObject.Find("GameRunUI/First_Person") ;
	}
	
	/// <summary>
	/// 添加武器ID
	/// </summary>
	private void AddWeaponID(PublicWeaponData.WeaponID[][] arr , Message[] message ) {
		// Every ID in group j gets that group's message, e.g. all IDs in WeaponVar.gunID map to
		// NULL_TO_AK.
		for ( int j = 0 ; j < arr.Length ; j++ ) {
			Message temporaryMessage = message[j] ;
			for (int i = 0 ; i < arr [j].Length ; i++ ) {
				weaponIDToMeg.Add (arr [j] [i], temporaryMessage ) ;
                count++;
			}
		}
	}
	
	/// <summary>
	/// 添加武器ID
	/// </summary>
	private void AddWeaponID(PublicWeaponData.WeaponID[] arr , Message[] message ) {
		for ( int i = 0 ; i < arr.Length ; i++ ) {
			weaponIDToMeg.Add (arr [i], message [i] ) ;
            count++;
		}
	}
	
	/// <summary>
	/// The first call builds the ID-to-message table; later calls return the same object until
	/// ClearStateInstance nulls it.
	/// </summary>
	public static NullWeaponState<entity_type> Instance()
	{
		if ( instance == null ) {
			instance = new NullWeaponState<entity_type> () ;
            SwitchToSelectSceneMag.Instance.RegisterStaticReference(NullWeaponState<Weapon>.instance);
		}
		return instance ;
	}

    /// <summary>
    /// Nulling the instance makes the next Instance() rebuild the table. Nulling the static event
    /// drops every subscriber at once.
    /// </summary>
    public override void ClearStateInstance()
    {
        base.ClearStateInstance();
        instance = null;
        useWeaponEvent = null;
    }
	
	
	public static     bool inTrapWall ;
	
	/// <summary>
	/// Each entry resets the trap wall and blunt flags and shows the first-person UI again. The
	/// camera is re-read on every entry, so it follows the current Camera.main.
	/// </summary>
	public override void Enter( entity_type player  )
	{
		inTrapWall = false ;
		base.Enter (player) ;
		mainCamera = Camera.main ;
		firstPerson.SetActiveRecursively( true ) ;

        inBlunt = false;
	}

    public delegate void UseWeaponHandler();

    public static event UseWeaponHandler useWeaponEvent;
	
	public override  void   Execute ( entity_type   player )
	{
        // Runs every frame while this state is active. It stops at once while a UI is open, while
        // the game run is exiting, or in unique-skill mode.
        if (DetectUIState.inUIState) {
            return;
        }
        if (GameVar.exitGameRun) {
            return;
        }
        if (GameVar.UniqueSkillMode) {
            return;
        }
		// The selected weapon must be in the table; an unmapped ID throws KeyNotFoundException
		// here on every frame.
		Message  meg = weaponIDToMeg[ weaponData.selectWeapon] ;
		//如果是撞击炸弹类的武器，就直接关焦点
		if ( meg == Message.AutoState  ) {
            // Auto, combo, fly-cutter and blunt weapons send their message without any tap. Z
            // movement of the player's rigidbodies is released first, then the message is
            // dispatched.
            OpenZaxisMove(senceData.player);
			DispatchMessage.Instance().MessageDispatch( 0 , 1 , meg , 0 , null );
			firstPerson.SetActiveRecursively( false ) ;
		}//转向机器人
        else if (meg == Message.WindState)
        {
            firstPerson.SetActiveRecursively(false);
            OpenZaxisMove(senceData.player);
            DispatchMessage.Instance().MessageDispatch(0, 1, meg, 0, null);
        }   //风神掌组合技
        else if(meg == Message.ForceAwakeState)
        {
            firstPerson.SetActiveRecursively(false);
            OpenZaxisMove(senceData.player);
            DispatchMessage.Instance().MessageDispatch(0, 1, meg, 0, null);
        }//觉醒组合技
        else if (meg == Message.ThunderState)
        {
            firstPerson.SetActiveRecursively(false);
            OpenZaxisMove(senceData.player);
            DispatchMessage.Instance().MessageDispatch(0, 1, meg, 0, null);
        }//落雷组合技
        else if (meg == Message.AeroliteState)
        {
            firstPerson.SetActiveRecursively(false);
            OpenZaxisMove(senceData.player);
            DispatchMessage.Instance().MessageDispatch(0, 1, meg, 0, null);
        }//陨石组合技
		else if ( meg == Message.FlyCutterState) {
            OpenZaxisMove(senceData.player);
			DispatchMessage.Instance().MessageDispatch( 0 , 1 , meg , 0 , null ) ;
		}//飞环组合技
        else if ( meg == Message.BluntState )
        {
            inBlunt = true;
            firstPerson.SetActiveRecursively(false);
            OpenZaxisMove(senceData.player);
            DispatchMessage.Instance().MessageDispatch(0, 1, meg, 0, null);
        }//钝器组合技
		else if ( meg == Message.TO_TRAP_WALL ) {
			firstPerson.SetActiveRecursively( false ) ;
			inTrapWall = true ;
		}//扔陷阱墙
		else if ( meg == Message.HandledWeapon ) {
			// If Null_weapon is selected, the first-person UI stays visible.
			if ( weaponData.selectWeapon != PublicWeaponData.WeaponID.Null_weapon ) {
				firstPerson.SetActiveRecursively( false ) ;
			
			}
		}//使用手撕弹
		else if ( meg == Message.TO_SWORD ) {
			firstPerson.SetActiveRecursively(false) ;
		}//切换到武器
        else if (meg == Message.BowArrowState)
        {
            // Among bow-type weapons only WaterSpear_ID dispatches right away; the others wait for
            // the tap path below.
            if (weaponData.selectWeapon == PublicWeaponData.WeaponID.WaterSpear_ID)
            {
                firstPerson.SetActiveRecursively(false);
                DispatchMessage.Instance().MessageDispatch(0, 1, meg, 0, null);
            }
        }
        else if ( meg == Message.To_NBOMB ) {
			firstPerson.SetActiveRecursively(false) ;
		}//手雷弹

        // In first-person mode every frame ends in this switch, so the tap handling below only
        // runs in other operate modes.
        if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
        {
            switch (meg)
            {
                // Sword, grenade and trap wall switch the operate mode and reset the camera angle
                // instead of dispatching. The trap wall leaves the Z constraints as they are and
                // only raises inTrapWall.
                case Message.TO_SWORD:
                case Message.To_NBOMB:
                case Message.TO_TRAP_WALL:
                    GameRunUIManage.Instance.ChangeOperateMode();
                    Camera.main.transform.eulerAngles = cameraEuler;
                    if (meg != Message.TO_TRAP_WALL)
                    {
                        OpenZaxisMove(senceData.player);
                    }
                    else
                    {
                        inTrapWall = true;
                    }
                    break;
                // Every other weapon releases Z movement and notifies useWeaponEvent subscribers
                // (except in small game mode). It then dispatches its message on each frame.
                default:
                    OpenZaxisMove(senceData.player);
                    if ( useWeaponEvent != null && ! ExecuteEnter.inSmallGameMode ) {
                        useWeaponEvent();
                    }
                    DispatchMessage.Instance().MessageDispatch(0, 1, meg, 0, null);
                    break;
            }
            return;
        }

        #region normal operate mode

        // Tap handling needs a prior User_Input_Weapon message. HandleTouch blocks a second tap
        // until other code clears it, and only the Began or Stationary touch phases count.
        if (!_handleUserInput)
        {
            return;
        }
        if (ExecuteEnter.HandleTouch)
        {
            return;
        }
        if (ExecuteEnter.CurrTouchPhase != TouchPhase.Began && ExecuteEnter.CurrTouchPhase != TouchPhase.Stationary)
        {
            return;
        }
        if (DetectUIState.inUIState)
        {
            return;
        }
        // Layers 13 and 9 are always hit-tested. Layer 11 is added only for gun, throw and bow
        // messages and for Board_ID, so only those weapons can target colliders on that layer.
        int layerMask = 1 << 13;
        layerMask |= (1 << 9);
        if (meg == Message.To_ThrowWeapon || meg == Message.NULL_TO_AK ||
            meg == Message.BowArrowState || weaponData.selectWeapon == PublicWeaponData.WeaponID.Board_ID)
        {
            layerMask |= (1 << 11);
        }
        if (!Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit,
                             maxDistance, layerMask))
        {
            return;
        }
        // For all other weapons, a tap is ignored when the layer-11 collider under the pointer has
        // the same tag as the layer-11 collider straight below the character root. That second ray
        // is cast from 0.4 units above the root.
        if (meg != Message.To_ThrowWeapon && meg != Message.NULL_TO_AK && meg != Message.BowArrowState && weaponData.selectWeapon != PublicWeaponData.WeaponID.Board_ID)
        {
            Vector3 startPos = senceData.root.position;
            startPos.y += 0.4f;
            RaycastHit hitScreen;
            RaycastHit hitGround1;
            if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hitScreen,
                                maxDistance, 1 << 11) &&
                Physics.Raycast(startPos, Vector3.down, out hitGround1, maxDistance, 1 << 11))
            {
                if (hitScreen.collider.CompareTag(hitGround1.collider.tag))
                {
                    return;
                }
            }
        }
        // Taps on the character itself, or on colliders tagged collision or root, do nothing.
        if ( hit.collider.CompareTag("Player") || hit.collider.CompareTag("collision") || hit.collider.CompareTag("root")) {
            return;
        }
        // A WeaponPos hit is valid for any weapon; a ground hit is valid only for gun and bow
        // messages.
        if (hit.collider.CompareTag("WeaponPos") || (hit.collider.CompareTag("ground") && ( meg == Message.NULL_TO_AK || meg == Message.BowArrowState)))
        {
            // The time bomb proceeds only when TimeBomeCount is at least 4, and C4 only when
            // CBombControl.Timer is not 0.
            if (weaponData.selectWeapon == PublicWeaponData.WeaponID.TimeBomb_id && ObjectPoolTimeBombItem.TimeBomeCount < 4)
            {
                return;
            }
            if (weaponData.selectWeapon == PublicWeaponData.WeaponID.C4BombsReal_id && 0 == CBombControl.Timer)
            {
                return;
            }
            // Marks the touch as handled, records the hit point for dragging, and freezes Z on all
            // descendant rigidbodies. For every message except AutoState, it then unfreezes them
            // again and dispatches.
            ExecuteEnter.HandleTouch = true;
            CloseZaxisMove(senceData.player);
            shouldDragWeapon = true;
            weaponPosition = hit.point;
            if (meg != Message.AutoState)
            {
                OpenZaxisMove(senceData.player);
                DispatchMessage.Instance().MessageDispatch(0, 1, meg, 0, null);
            }
                
		}//扔武器
        else if (hit.collider.CompareTag("ground") && WeaponVar.operateMode == WeaponOperateMode.Commond)
        {
            OpenZaxisMove(senceData.player);
            DispatchMessage.Instance().MessageDispatch(0, 1, meg, 0, null);
        }

        #endregion

	}

    /// <summary>
    /// Walks all descendants of bone, not bone itself, depth-first with an explicit stack. Each
    /// rigidbody found gets exactly FreezePositionZ, which also clears any other constraint bits.
    /// Only transforms with children are pushed, and a bone without children changes nothing.
    /// </summary>
    public void CloseZaxisMove(Transform bone)
    {
        Stack<Transform> trans = new Stack<Transform>();
        Transform tempTran = bone;
        trans.Push(tempTran);
        while (tempTran.childCount > 0 && trans.Count > 0)
        {
            tempTran = trans.Pop();
            for (int i = 0; i < tempTran.childCount; i++)
            {
                if (tempTran.GetChild(i).rigidbody)
                {
                    tempTran.GetChild(i).rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
                }
                if (tempTran.GetChild(i).childCount > 0)
                {
                    trans.Push(tempTran.GetChild(i));
                }
            }
        }
    }//关闭所有的Z轴移动

    /// <summary>
    /// Same traversal as CloseZaxisMove, but constraints become None, which removes rotation
    /// freezes as well as the Z freeze.
    /// </summary>
    public void OpenZaxisMove(Transform bone)
    {
        Stack<Transform> trans = new Stack<Transform>();
        Transform tempTran = bone;
        trans.Push(tempTran);
        while (tempTran.childCount > 0 && trans.Count > 0)
        {
            tempTran = trans.Pop();
            for (int i = 0; i < tempTran.childCount; i++)
            {
                if (tempTran.GetChild(i).rigidbody)
                {
                    tempTran.GetChild(i).rigidbody.constraints = RigidbodyConstraints.None;
                }
                if (tempTran.GetChild(i).childCount > 0)
                {
                    trans.Push(tempTran.GetChild(i));
                }
            }
        }
    }//开放所有的Z轴移动

    /// <summary>
    /// Clearing the flag keeps a tap armed before Exit from being acted on after the state is
    /// entered again.
    /// </summary>
    public override void Exit( entity_type player  )
    {
        base.Exit( player  );
        _handleUserInput = false;
    }
	


	public static RaycastHit Hit { get { return hit; } }

	/// <summary>
	/// Every incoming message first fires useWeaponEvent, provided a real weapon is selected and
	/// small game mode is off. The message then picks the next state. Only the null, gun, sword and
	/// grenade branches return true; all others return false, even when they change state.
	/// </summary>
	public override bool OnMessage( entity_type player  , ref Telegram message )
	{
        if (useWeaponEvent != null && ! ExecuteEnter.inSmallGameMode && weaponData.selectWeapon != PublicWeaponData.WeaponID.Null_weapon)
        {
            useWeaponEvent();
        }
		if ( message.msg == Message.TO_NULL_WEAPON ) {
			player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance()) ;
			return true ;
		}
		else if ( message.msg == Message.NULL_TO_AK ) {
			player.GetFSM().ChangeState(WeaponAKState<Weapon>.Instance()) ;
			return true ;
		}
		else if ( message.msg == Message.TO_SWORD ) {
			player.GetFSM().ChangeState(WeaponSwordState<Weapon>.Instance()) ;
			return true ;
		}
		else if ( message.msg == Message.To_NBOMB ) {
			player.GetFSM().ChangeState(WeaponNBombState<Weapon>.Instance()) ;
			return true ;
		}
		else if ( message.msg == Message.To_ThrowWeapon ) {
			firstThrow = true ;
			player.GetFSM().ChangeState( ThrowWeaponCreateState<Weapon>.Instance()) ;
		}
        else if (message.msg == Message.To_Bomb_State)
        {
            player.GetFSM().ChangeState(WeaponBombState<Weapon>.Instance());
        }
        else if (message.msg == Message.To_TimeBomb_State)
        {
            // The time bomb and land mine branches also hide the first-person UI, after the state
            // change.
            player.GetFSM().ChangeState(WeaponTimeBombState<Weapon>.Instance());
            firstPerson.SetActiveRecursively(false) ;
        }
        else if (message.msg == Message.To_LandMine_State)
        {
            player.GetFSM().ChangeState(WeaponLandMineState<Weapon>.Instance());
            firstPerson.SetActiveRecursively(false);
        }
		else if ( message.msg == Message.User_Input_Weapon ) {
            // Arms the tap path in Execute; no state change happens here.
            touch = ExecuteEnter.FirstTouch ;
            _handleUserInput = true;

		}
		else if (message.msg == Message.FlyCutterState )   {
			player.GetFSM().ChangeState(FlyCutterState<Weapon>.Instance()) ;
			
		}
		else if ( message.msg == Message.BowArrowState ) {
			player.GetFSM().ChangeState(BowArrowState<Weapon>.Instance()) ;
		}
		else if ( message.msg == Message.AutoState ) {
			player.GetFSM().ChangeState(AutoState<Weapon>.Instance()) ;
		}
		else if ( message.msg == Message.BoxingGlove ) {
			player.GetFSM().ChangeState(BoxingGloveState<Weapon>.Instance()) ;
		}
		else if ( message.msg == Message.TO_TRAP_WALL ) {
			inTrapWall = true ;
		}
        else if (message.msg == Message.WindState)
        {
            player.GetFSM().ChangeState(WeaponWindState<Weapon>.Instance());
        }
        else if (message.msg == Message.ForceAwakeState)
        {
            player.GetFSM().ChangeState(ForceAwakeState<Weapon>.Instance());
        }
        else if (message.msg == Message.ThunderState)
        {
            player.GetFSM().ChangeState(WeaponThunderState<Weapon>.Instance());
        }
        else if (message.msg == Message.AeroliteState)
        {
            player.GetFSM().ChangeState(WeaponAeroliteState<Weapon>.Instance());
        }
        else if (message.msg == Message.BluntState)
        {
            inBlunt = true;
            player.GetFSM().ChangeState(WeaponBluntState<Weapon>.Instance());
        }
        return false ; 
	}
	
	/// <summary>
	/// Set by the blunt paths and cleared on Enter.
	/// </summary>
	public static bool       inBlunt ;
	
	private Touch             touch ;
	
    private GameObject        firstPerson ;

    /// <summary>
    /// Holds the last raycast hit from Execute and is readable through Hit.
    /// </summary>
    private static RaycastHit hit;

    private bool _handleUserInput;
	
	/// <summary>
	/// Set together with weaponPosition when a tap hits a valid target; this class never clears it.
	/// </summary>
	public static   bool         shouldDragWeapon ;
	
	public static bool           firstThrow ;
	/// <summary>
	/// 如果本状态用于角色选取地点向该地点
	/// 投掷武器，则该变量记录武器位置
	/// </summary>
	public static Vector3       weaponPosition ;



}
