/*
 * Runs the throwing-weapon phase as one shared finite-state-machine state per entity type, taking
 * weapons from a three-item pool and firing them. In first-person mode Enter holds a pooled weapon
 * at the camera's ThrowPos child, Execute throws it when the touch ends and loads the next one
 * after `duration`. In other modes Execute raycasts from the pointer, puts a weapon at the hit
 * point and throws it at most every 0.5 s of real time. After a touch ends it waits until the live
 * rocket, bottle and grenade counters all reach zero, then returns to stand. Enter and Exit swap
 * the attack duration and subscribe or unsubscribe ModeChange, which leads through OnMessage to
 * NullWeaponState.
 */
using UnityEngine;

public class ThrowWeaponCreateState<entity_type> : State<entity_type> where entity_type : Weapon
  
{
	private ThrowWeaponPool myThrowWeaponPool;				//武器池
	private int initialSize;
	
	private Camera myMainCamera;
	private Transform throwWeapon;							//投出的武器
	/// <summary>
	/// Seconds between a first-person throw and loading the next weapon.
	/// </summary>
	private float duration = 0.5f;							//间隔时间
	
	private float timer = 0;								//计时器
	/// <summary>
	/// Latch: 0 until the first Ended or Canceled touch, then 1, so only the first one resets
	/// `timer`.
	/// </summary>
	private int endCount = 0;
	/// <summary>
	/// Set once the end check has sent the player back to stand, which stops further countdown in
	/// Execute.
	/// </summary>
	private bool end = false;
		
	private PublicSenceData senceData;						//场景公共数据
	private Transform firstPersonPos;						//First person throw weapon position
	/// <summary>
	/// Camera rotation forced on entering first-person mode.
	/// </summary>
	private Vector3 cameraEular = new Vector3(2.220001F,180,0);
	
	private float firstPersonTimer = 0;
	private bool firstPersonThrow = false;
	private GameObject throwPos;
	
	private PublicWeaponData weaponData;
	
	/// <summary>
	/// Attack duration saved by Enter and restored by Exit.
	/// </summary>
	private float preDur;
	private float preTime;
	/// <summary>
	/// Stays true for the whole touch that began over an NGUI object tagged "UI", so its Ended
	/// phase does not throw.
	/// </summary>
	private bool clickUI;
	
	/// <summary>
	/// Set by Exit so that RecycleWeapon does nothing while this state is not active.
	/// </summary>
	private bool exit = true;
	//第一次执行
	private bool firstExe = true;
	
	public static bool inThrowWeapon;
	
	/// <summary>
	/// Private so that instances come only from Instance(); if no "Main Camera/ThrowPos" object
	/// exists, firstPersonPos stays null.
	/// </summary>
	private ThrowWeaponCreateState () {
		initialSize = 3;
		myThrowWeaponPool = new ThrowWeaponPool(initialSize);
		myMainCamera = Camera.main;
		senceData = myMainCamera.GetComponent<PublicSenceData>();
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		throwPos = GameObject.Find("Main Camera/ThrowPos");
		
		if( null != throwPos ) {
			firstPersonPos = throwPos.transform;
		}
		
		inThrowWeapon = false;
	}
	
	/// <summary>
	/// A static field in a generic class, so each closed entity_type has its own singleton.
	/// </summary>
	private static ThrowWeaponCreateState<entity_type> instance = null;
	
	public ThrowWeaponPool MyThrowWeaponPool {
		get{ return myThrowWeaponPool; }
		set{ myThrowWeaponPool = value; }
	}
	
	public override void Enter (entity_type player)
	{
		inThrowWeapon = true;
		firstExe = true;
		//Modify shot speed 20101231 1.9.3
		preDur = PlayerSmothAtkState<Player>.duration;
		// Overrides the attack interval for as long as this state is active; Exit puts `preDur`
		// back.
		PlayerSmothAtkState<Player>.duration = 0.6f;
		
		exit = false;
		
		base.Enter (player);
		if( WeaponVar.operateMode == WeaponOperateMode.First_Person ) {
			//Change Viewport
			Camera.main.transform.eulerAngles = this.cameraEular;
		
			// The pool may be empty; the state then waits without a held weapon.
			throwWeapon = myThrowWeaponPool.New();
			if( null == throwWeapon ) {
				return;
			}
			throwWeapon.parent = firstPersonPos;
			throwWeapon.localPosition = Vector3.zero;
			throwWeapon.eulerAngles = Vector3.zero;
			
			//When it is a rocket, adjust rocket orientation
			if( throwWeapon.name.Contains("FireRocket") ) {
				throwWeapon.eulerAngles = new Vector3(0,180,0);
			}
			// Gravity is off so the weapon stays at ThrowPos until it is thrown.
			throwWeapon.rigidbody.useGravity = false;
			
			firstPersonThrow = false;
		}
		
		WeaponVar.ModeChangeEnt += ModeChange;

	}
	
	public override void Execute (entity_type player)
	{
		//if click ngui gui, no act
		if(DetectUIState.clickUI)
			return;
		
		if( WeaponOperateMode.First_Person == WeaponVar.operateMode ) {
			// Snaps the held weapon back to ThrowPos on every frame before the throw.
			if( null != throwWeapon && !firstPersonThrow ) {
				throwWeapon.parent = firstPersonPos;
				throwWeapon.localPosition = Vector3.zero;
				throwWeapon.eulerAngles = Vector3.zero;
				//When it is a rocket, adjust rocket orientation
				if( throwWeapon.name.Contains("FireRocket") ) {
					throwWeapon.eulerAngles = new Vector3(0,180,0);
				}
				throwWeapon.rigidbody.useGravity = false;
			}
			if( !firstPersonThrow && Input.touchCount > 0) {
				// Each touch that begins off the UI switches the sliding line on and shows the
				// guide for the selected weapon.
				if(Input.GetTouch(0).phase == TouchPhase.Began ){
					clickUI=false;
					//if click ngui gui, no act
					if( null != UICamera.hoveredObject && UICamera.hoveredObject.CompareTag("UI") ){
						clickUI=true;
						return;
					}
					senceData.createLineScript.throwWeaponState = true;
					senceData.guideMagScp.SetGuide(WeaponVar.operateMode,weaponData.selectWeapon);
				}
				if(clickUI)
					return;
	
				// Letting go detaches the weapon from the camera before Throw so that it moves in
				// world space.
				if( Input.GetTouch(0).phase == TouchPhase.Ended && null != throwWeapon ) {
					throwWeapon.parent = null;
					ThrowWeaponControlBase script = throwWeapon.GetComponent<ThrowWeaponControlBase>();
					script.Throw();
			
					firstPersonTimer = 0;
					firstPersonThrow = true;
				}
			}
			if( firstPersonThrow ) {
				firstPersonTimer += Time.deltaTime;
				// With duration 0.5, the next weapon is loaded on the first frame more than 0.5 s
				// after the throw.
				if( firstPersonTimer > this.duration ) {
					throwWeapon = myThrowWeaponPool.New();
					if( null == throwWeapon ) {
						return;
					}
					throwWeapon.gameObject.SetActiveRecursively(true);
					throwWeapon.parent = firstPersonPos;
					throwWeapon.localPosition = Vector3.zero;
					throwWeapon.eulerAngles = Vector3.zero;
					//When it is a rocket, adjust rocket orientation
					if( throwWeapon.name.Contains("FireRocket") ) {
						throwWeapon.eulerAngles = new Vector3(0,180,0);
					}
					throwWeapon.rigidbody.useGravity = false;
					
					senceData.createLineScript.throwWeaponState = true;
					firstPersonThrow = false;
				}
				if( firstPersonTimer > this.duration * 2 + 0.1F ) {
					//切换到空状态
					HelpStand.instance.StandHandle(1F,null,0);
				}
			}
			return;
		}
		//20140130 switch to : detecttouch api
		//Control the interval time, speed limit
		if(Time.realtimeSinceStartup - preTime < 0.5F) {
			return;
		}
		// Touches handled elsewhere are skipped, unless NullWeaponState has requested a first
		// throw.
		if(ExecuteEnter.HandleTouch && !NullWeaponState<Weapon>.firstThrow) {
			return;
		}
		
		// NullWeaponState's firstThrow forces one throw without a new touch, and is cleared here
		// so it fires only once.
		if(ExecuteEnter.CurrTouchPhase == TouchPhase.Began || NullWeaponState<Weapon>.firstThrow) {
			//没有滑动线,投掷武器是蒙的武器
			senceData.createLineScript.throwWeaponState = false;
			//without sliding line, weapon is blind
			NullWeaponState<Weapon>.firstThrow = false;
			
			RaycastHit hit;
			float rayLength = 100;
			// The mask for layer 13 is tried first, then layer 11; if neither is hit, nothing is
			// thrown and the next frame may try again.
			int layer = (1 << 13);
			if( !Physics.Raycast(myMainCamera.ScreenPointToRay( Input.mousePosition), out hit,  rayLength,layer)
				&& !Physics.Raycast(myMainCamera.ScreenPointToRay( Input.mousePosition), out hit,  rayLength,(1 << 11))) {
				return;
			}
			
			senceData.guideMagScp.SetGuide(WeaponVar.operateMode,weaponData.selectWeapon);
			throwWeapon = myThrowWeaponPool.New();
			if( null == throwWeapon ) {
				return;
			}
			throwWeapon.parent = null;
			
			// The weapon starts at the hit point with gravity off and is launched by its own
			// Throw.
			throwWeapon.position = hit.point;
			throwWeapon.rigidbody.useGravity = false;
			ThrowWeaponControlBase script = throwWeapon.GetComponent<ThrowWeaponControlBase>();
			script.Throw();
			timer = 0;
			// Re-arms the end countdown below for this new throw.
			end = false;
			preTime = Time.realtimeSinceStartup;
		}
		else if( ExecuteEnter.CurrTouchPhase == TouchPhase.Ended || ExecuteEnter.CurrTouchPhase == TouchPhase.Canceled ) {
			if( 0 == endCount ) {
				timer = 0;
				endCount = 1;
				
				if( WeaponOperateMode.First_Person == WeaponVar.operateMode 
					&& null != throwWeapon ) {
					ThrowWeaponControlBase script = null;
					script = throwWeapon.GetComponent<ThrowWeaponControlBase>();	
					script.Throw();
				}
			}			
		}
		if( end ) {
			return;
		}
		// Every 1.5 s after the release, checks whether any rocket, bottle or grenade is still
		// active; only when all three counts are zero does it go back to stand and latch `end`.
		if( endCount > 0 ) {
			timer += Time.deltaTime;
			if( timer >= 1.5F ) {
				if( 0 == ThrowWeaponFireRocket.FireRocketNum && 0 == ThrowWeaponFireBottle.FireBottleNum
					&& 0 == ThrowWeaponGrenade.GrenadeNum) {
					//Switch to no state
					HelpStand.instance.StandHandle(1F,null,0);
					timer = 0;
					endCount = 0;
					end = true;
				}
				else {
					// Some weapons are still active, so the 1.5 s wait starts again.
					timer = 0;
				}
			}
		}
	}
	
	public override void Exit (entity_type player)
	{
		//Modify shot speed 20101231 1.9.3
		inThrowWeapon = false;
		// Must mirror the subscription in Enter, or ModeChange would keep sending messages after
		// the state has exited.
		WeaponVar.ModeChangeEnt -= ModeChange;
		exit = true;
		base.Exit(player);
		
		if( null != throwWeapon ){
			// Returns the weapon still held (or last thrown) to the pool.
			MyThrowWeaponPool.Store(throwWeapon);
		}
		
		//Fingers raised, stop sliding line
		senceData.createLineScript.throwWeaponState = false;
		
		//Clean up the sliding line, the line is not displayed
		senceData.createLineScript.Clear();
		
		PlayerSmothAtkState<Player>.duration = preDur;
	}
	


	void ModeChange(){
		// Asks for a TO_NULL_WEAPON message, which OnMessage turns into a switch to
		// NullWeaponState.
		DispatchMessage.Instance().MessageDispatch(2,1,Message.TO_NULL_WEAPON);
	}
	
	/// <summary>
	/// Ignored after Exit; otherwise it recycles the pool and, in first-person mode, loads and
	/// holds a fresh weapon again.
	/// </summary>
	void RecycleWeapon() {
		//when exit this sate return;
		if(exit){
			return;
		}
		
		myThrowWeaponPool.Recycle();
		if( WeaponOperateMode.First_Person == WeaponVar.operateMode ) {
			throwWeapon = myThrowWeaponPool.New();
			throwWeapon.parent = firstPersonPos;
			throwWeapon.localPosition = Vector3.zero;
			throwWeapon.eulerAngles = Vector3.zero;
			//When it is a rocket, adjust rocket orientation
			if( throwWeapon.name.Contains("FireRocket") ) {
				throwWeapon.eulerAngles = new Vector3(0,180,0);
			}
			throwWeapon.rigidbody.useGravity = false;
			firstPersonThrow = false;
		}
	}
	
	
	public override bool OnMessage(entity_type player, ref Telegram message)
	{
		if(message.msg == Message.TO_NULL_WEAPON){
			player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
			return true;
		}
		return base.OnMessage(player,ref message);
	}
	
	/// <summary>
	/// Creates the instance lazily and registers it with SwitchToSelectSceneMag; ClearStateInstance
	/// clears it so the next call builds a new one.
	/// </summary>
	public static new ThrowWeaponCreateState<entity_type> Instance () {
		if (instance == null) {
			instance = new ThrowWeaponCreateState<entity_type>();
			
			SwitchToSelectSceneMag.Instance.RegisterStaticReference(ThrowWeaponCreateState<Weapon>.instance);
		}
		return instance;
	}
	
	public override void ClearStateInstance(){
		base.ClearStateInstance();
		ThrowWeaponCreateState<entity_type>.instance = null;
	}
}
