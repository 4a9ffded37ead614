/*
 * Acts as a singleton FSM state that, once a User_Input_Weapon message enables input, places a
 * bomb where a ray from the frame's first new touch hits layer 13 or 9. Time bombs come from an
 * object pool and are kept in a list capped at four. C4 comes from PublicWeaponData and is
 * registered back with it. Exit turns input off, Recycle returns every placed time bomb, and
 * ClearStateInstance drops the singleton so the next Instance call builds a new one.
 */
using UnityEngine;
using System.Collections.Generic; 

public class WeaponTimeBombState<entity_type> : State<entity_type> where entity_type:Weapon
    {
		/// <summary>
		/// Private, so Instance is the only way to create it; field initializers run before this
		/// body, so initialSize is already 4 here.
		/// </summary>
		private WeaponTimeBombState()
		{
			timeBombPool = new ObjectPool<ObjectPoolTimeBombItem>(initialSize,null,null);
			timeBombList = new List<Transform>(initialSize);
			myCamera = Camera.mainCamera;
			cBombRotation = new Vector3(90f,0,0);
			senceData = myCamera.GetComponent<PublicSenceData>();
			weaponData = myCamera.GetComponent<PublicWeaponData>();
		}
		
		/// <summary>
		/// Static fields of a generic class exist once per closed type, so each entity_type has its
		/// own singleton.
		/// </summary>
		private static WeaponTimeBombState<entity_type> instance = null;

		#region var
		/// <summary>
		/// Placed time bombs in placement order, oldest at index 0, which the cap recycles first.
		/// </summary>
		private List<Transform> timeBombList;
		public static bool inProduceBombState = false;
		
		private Vector3 cBombRotation;
		
		private ObjectPool<ObjectPoolTimeBombItem> timeBombPool;
		public ObjectPool<ObjectPoolTimeBombItem> TimeBombPool
		{
			get{ return timeBombPool;}
		}
		
		private Transform weapon;

		private Camera myCamera;
		
		private PublicSenceData senceData;
		private PublicWeaponData weaponData;
		
		private Vector3 rotationEuler = new Vector3(270,0,0);
		
		private float forwardDis = 0.05f;
		private int maxTimeBombNum = 4;
		private int initialSize = 4;
		
		private Vector3 tmpPoint;
		
		private float timer;
		private float waitTime = 2.0f;
		
		private bool handleUserInput;
		
		private Touch touch;
		#endregion
		
		#region interface
		public override void Execute(entity_type player)
		{
			#region before
        	// Proceeds only with input enabled, the touch not yet consumed by another handler this
        	// frame, and a touch that has just begun.
        	if(false == handleUserInput)
				return;
			if(ExecuteEnter.HandleTouch == true)
				return;
			if(ExecuteEnter.CurrTouchPhase != TouchPhase.Began)
				return;
			
			touch = ExecuteEnter.FirstTouch;
			#endregion
        	
        	#region place weapon
        	RaycastHit myHit;
			// Layers 13 and 9 combined; hits tagged Player, collision or root attach the bomb to
			// the scene root, while WeaponPos hits leave it in world space.
			int mask = ((1 << 13) | (1 << 9));
			float length = 100;
			if (Physics.Raycast(myCamera.ScreenPointToRay (touch.position), out myHit,length, mask)) 
			{
		    	if(UICamera.hoveredObject != null && UICamera.hoveredObject.CompareTag("UI"))
		    		return;
		    	
		    	if(myHit.collider.CompareTag("Player") || myHit.collider.CompareTag("collision") || myHit.collider.CompareTag("root"))
				{
					senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);
					
					if(weaponData.selectWeapon == PublicWeaponData.WeaponID.TimeBomb_id)
					{
						// At the cap the oldest bomb goes back to the pool and the count drops,
						// so the check below places a new bomb in its stead.
						if(ObjectPoolTimeBombItem.TimeBomeCount == maxTimeBombNum)
						{
							timeBombPool.Store(new ObjectPoolTimeBombItem(timeBombList[0]));
							timeBombList.RemoveAt(0);
						}
					
						if(ObjectPoolTimeBombItem.TimeBomeCount < maxTimeBombNum)
						{
							//动态加载  
							weapon = timeBombPool.New().TimeBomb;
							timeBombList.Add(weapon);
							
							Vector3 extentsVal = myHit.collider.bounds.extents;
							// x and y come from the hit point, but z is the collider transform's z
							// plus the collider's bounds half-depth: transform z 5 with extents z
							// 0.5 gives 5.5 whatever the hit z.
							weapon.position = new Vector3(myHit.point.x, myHit.point.y, myHit.transform.position.z + extentsVal.z);
							weapon.eulerAngles = rotationEuler;
							weapon.parent = senceData.root;
							
							MyActive(weapon);
							
							// Counting up and marking the touch handled right after placement
							// stops one touch from placing twice.
							ObjectPoolTimeBombItem.TimeBomeCount++;
							ExecuteEnter.HandleTouch = true;
							
						}
					}
					else if(weaponData.selectWeapon == PublicWeaponData.WeaponID.C4BombsReal_id)
					{
						// C4 is placed only while CBombControl.Timer is zero.
						if(CBombControl.Timer != 0)	return;
						weapon = weaponData.GetWeapon();
						float yVal = myHit.point.y;
						Vector3 extentsVal = myHit.collider.bounds.extents;
						weapon.position = new Vector3(myHit.point.x, yVal, myHit.transform.position.z + extentsVal.z);
						weapon.eulerAngles = new Vector3(90,0,0);
						weapon.parent = senceData.root;
						
						weaponData.RegisterWeapon(weapon);
						ExecuteEnter.HandleTouch = true;
					}
				}
				else if(myHit.collider.CompareTag("WeaponPos"))
				{
					senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);
					
					if(weaponData.selectWeapon == PublicWeaponData.WeaponID.TimeBomb_id)
					{
						// As above, the oldest bomb is recycled only when a time bomb is placed.
						if(ObjectPoolTimeBombItem.TimeBomeCount == maxTimeBombNum)
						{
							timeBombPool.Store(new ObjectPoolTimeBombItem(timeBombList[0]));
							timeBombList.RemoveAt(0);
						}
					
						if(ObjectPoolTimeBombItem.TimeBomeCount < maxTimeBombNum)
						{
							weapon = timeBombPool.New().TimeBomb;
							timeBombList.Add(weapon);
							
							Vector3 extentsVal = myHit.collider.bounds.extents;
							// Same placement as above but left unparented, so it stays at this
							// world position.
							weapon.position = new Vector3(myHit.point.x, myHit.point.y, myHit.transform.position.z + extentsVal.z);
							weapon.eulerAngles = rotationEuler;
							
							MyActive(weapon);
							
							ObjectPoolTimeBombItem.TimeBomeCount++;
							ExecuteEnter.HandleTouch = true;
						}
					}
					else if(weaponData.selectWeapon == PublicWeaponData.WeaponID.C4BombsReal_id)
					{
						// On this path a missing CBombControl instance also allows placement.
						if(CBombControl.Instance != null && CBombControl.Timer != 0)	return;
						weapon = weaponData.GetWeapon();
						float yVal = myHit.point.y;
						Vector3 extentsVal = myHit.collider.bounds.extents;
						weapon.position = new Vector3(myHit.point.x, yVal, myHit.transform.position.z + extentsVal.z);
						weapon.eulerAngles = new Vector3(90,0,0);
						
						weaponData.RegisterWeapon(weapon);
						ExecuteEnter.HandleTouch = true;
					}
				}
			}
			#endregion
		}
		
    	public override void Exit(entity_type player)
    	{
			// Input stays off until the next User_Input_Weapon message.
			handleUserInput = false;
    	}
		
		public override bool OnMessage(entity_type player, ref Telegram message)
		{
			if(message.msg == Message.TO_NULL_WEAPON)
			{
				player.GetFSM().ChangeState(NullWeaponState<Weapon>.Instance());
			}
			else if(message.msg == Message.User_Input_Weapon)
			{
				handleUserInput = true;
			}
			
			// Every message, handled here or not, also reaches the base state.
			return base.OnMessage(player,ref message);
		}
		
		public static WeaponTimeBombState<entity_type> Instance()
		{
			if(instance == null)
			{
				instance = new WeaponTimeBombState<entity_type>();
				SwitchToSelectSceneMag.Instance.RegisterStaticReference( WeaponTimeBombState<Weapon>.instance );
			}
			return instance;
		}
		
		public override void ClearStateInstance()
		{
			base.ClearStateInstance();
			// With the field cleared, the next Instance call builds and registers a new state.
			instance = null;
		}

		#endregion
		
		#region other
		/// <summary>
		/// Activates the object and its direct children only; deeper descendants keep their state.
		/// </summary>
		public void MyActive(Transform myTransform)
		{
			myTransform.gameObject.active = true;
			for(int i = 0; i < myTransform.childCount; ++i)
			{
				myTransform.GetChild(i).gameObject.active = true;
			}
		}
		
		/// <summary>
		/// Returns every tracked bomb to the pool, then empties the list and zeroes the shared
		/// count so placement starts over.
		/// </summary>
		public void Recycle()
		{
			for(int i=0; i<timeBombList.Count; ++i)
			{
				timeBombPool.Store(new ObjectPoolTimeBombItem(timeBombList[i]));
				CBombControl cc = timeBombList[i].GetComponent<CBombControl>();
			}
			
			timeBombList.Clear();
			ObjectPoolTimeBombItem.TimeBomeCount = 0;
		}

		#endregion
    }
