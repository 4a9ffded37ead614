/*
 * Drives one pooled throwable such as a fire bottle, flask, cup, bottle or egg, from throw to
 * impact. OnEnable and OnDisable raise and lower a static live count, which ThrowWeaponCreateState
 * reads to decide when throwing is over. Throw uses the base launch in Commond mode, or in
 * first-person mode starts an arc toward the sliding line's circle that Update advances each
 * frame. A hit on a "collision" or "root" collider runs Bomb and then applies screen shake, push,
 * sound, damage display and particles. When quality is 200 or more, the particles are chosen by
 * the selected weapon. Whether it hits or times out, the object goes back to
 * ThrowWeaponCreateState's pool.
 */
using UnityEngine;

public class ThrowWeaponFireBottle : ThrowWeaponControlBase {
	
	/// <summary>
	/// Shared by all instances; ThrowWeaponCreateState waits for it to reach zero before going back
	/// to stand.
	/// </summary>
	private static int fireBottleNum = 0;
	public static int FireBottleNum {
		get{ return fireBottleNum; }
		set{ fireBottleNum = value; }
	}
	
	private Transform fireBottle;		//火瓶
	private Vector3 localPosition;
	private Quaternion localRotation;
	
	//生命周期
	private float lifeTime = 4f;
	/// <summary>
	/// First-person flight time; the bottle is stored 0.1 s after this.
	/// </summary>
	private float duration = 1f;
	
	private float preTime;
	private bool hasAttack;
	
	public ThrowWeaponFireBottle () {
	}
	
	/// <summary>
	/// Caches the local pose of the base class's `weapon` transform, so that each impact can put it
	/// back.
	/// </summary>
	private void Awake () {
		fireBottle = transform;
		localPosition = weapon.localPosition;
		localRotation = weapon.localRotation;
		
		//冲力
		forceToPlayer = 0.1F;
		forceToEnvironment = 0;
		
		Damage = 1;
	}
	
	private float forceToPlayer;
	private float forceToEnvironment;
	private float timer = 0;
	
	//场景公共数据
	private PublicSenceData senceData;
	//局部公共数据
	private PublicWeaponData childWeaponData;
	
	//滑动线
	private GameObject[] lineObjs;
	private int lineDotNum;
	
	private Transform childTransform;
	//第一人称玩法用到
	private bool isThrow = false;
	private Vector3 originalPos;
	private Vector3 circlePos;			//点
	private float originTime = 0;
	
	private void Start () {
		sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
		senceData = Camera.main.GetComponent<PublicSenceData>();
		childWeaponData = Camera.main.GetComponent<PublicWeaponData>();
		
		//滑动线
		lineObjs = senceData.createLineScript.LineObjs;
		lineDotNum = senceData.createLineScript.LineDotNum;
		childTransform = transform;
		
		if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Flask_ID 
			|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.FireBottle_id ) {
			// Extra effect objects are created only at quality 200 or more, and start hidden.
			if( (int)GlobalInf.CurrentQuality >= 200 ) {
			 	gasIns = Instantiate(gasPre) as GameObject;
				NGUITools.SetActive(gasIns,false);
			}
		}
		if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.FireBottle_id 
			|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.CoffeeCup_ID 
			|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Bottle_ID 
			|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Flask_ID 
			|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Egg_ID) {
			if( (int)GlobalInf.CurrentQuality >= 200  && null != brokenPre ) {
				brokenIns = Instantiate(brokenPre) as GameObject;
				brokenIns.SetActiveRecursively(false);
			}
		}
	}
	
	void OnEnable () {
		if(null == senceData){
			senceData = Camera.main.GetComponent<PublicSenceData>();
		}
		// Each activation adds one to the live count and restarts the lifetime timer.
		++fireBottleNum;
		timer = 0;
		hasAttack = true;
	}
	
	void OnDisable () {
		--fireBottleNum;
		isThrow = false;
	}
	
	void Update () {
		if( WeaponOperateMode.Commond == WeaponVar.operateMode ) {
			timer += Time.deltaTime;
			// In Commond mode an un-hit bottle returns to the pool once 4 s have passed.
			if( timer >= lifeTime ) {
				if(  null != ThrowWeaponCreateState<Weapon>.Instance() )
				ThrowWeaponCreateState<Weapon>.Instance().MyThrowWeaponPool.Store(fireBottle);
			}
		}
		else if( WeaponOperateMode.First_Person == WeaponVar.operateMode && true == isThrow ) {
			FirstPersonThrow();
			timer += Time.deltaTime;
			// First-person flight ends at 1.1 s: by then the arc has landed, so the bottle is
			// stored and the player goes back to stand.
			if( timer >= duration+0.1F && null != ThrowWeaponCreateState<Weapon>.Instance() ) {
				ThrowWeaponCreateState<Weapon>.Instance().MyThrowWeaponPool.Store(fireBottle);
				HelpStand.instance.StandHandle(1F,null,0);
			}
		}
	}
	
	public override void Throw () {
		if( WeaponOperateMode.Commond == WeaponVar.operateMode ) {
			// Commond mode launches from the scene's head transform through the base class, and
			// sets Move for it.
			base.Throw(fireBottle,senceData.head,8F,10F,0.2F,0.1F);
			Move = true;
			SoundManage.Instance.PlayOneShot(this.throwClip);
		}
		else {
			SoundManage.Instance.PlayOneShot(this.throwClip);
			// First-person mode records the target circle, the start time and the start position;
			// Update then moves the bottle along the arc.
			circlePos = senceData.createLineScript.Circle.transform.position;
			
			originTime = Time.time;
			isThrow = true;
			myTransform = childTransform;
			
			originalPos = childTransform.position;
			
			timer = 0;
		}
	}
	
	//第一人称投掷
	private void FirstPersonThrow () {
		// u is the number of seconds since the throw; Lerp clamps it to 1, so the horizontal move
		// reaches the circle after 1 s.
		float u = Time.time - originTime;
		Vector3 newPos = Vector3.Lerp(originalPos,circlePos,u);
		//弧度
		newPos.y = Mathf.Sin(u * Mathf.PI) * 1.5f;
		childTransform.position = newPos;
		// Spins the bottle at 90 degrees per second about its local right axis.
		childTransform.RotateAroundLocal(Vector3.right,90.0f*Time.deltaTime);
	}
	
	public GameObject gasPre;
	private GameObject gasIns;
	
	public GameObject brokenPre;
	private GameObject brokenIns;
	
	public AudioClip clip;
	public AudioClip throwClip;
	private UIManageScene sceneUIManage;
	
	//提供给管理类(SGameFPSAsFPS)
	public Renderer render;
	
	void OnTriggerEnter ( Collider other ) {
		if( other.CompareTag("collision") || other.CompareTag("root") ) {
			// At most one hit every second of real time.
			if( Time.realtimeSinceStartup - preTime > 1.0F ) {
				hasAttack = true;
				bool realAttack = true;
				//扔出去的武器就隐藏策略。20101201 1.8.20
				preTime = Time.realtimeSinceStartup;
				
				Bomb ( other, fireBottle, forceToPlayer, forceToEnvironment,realAttack );
				
				#region 屏幕摇晃, 20101126 1.8.14
				senceData.gunShake.Play("GunScreenShake");
				#endregion
				
				#region 攻击到人的时候使人弹起, 炸弹给人身上施加力的作用20101126 1.8.14
				
				//施加力的作用
				senceData.root.rigidbody.AddExplosionForce(11000, senceData.root.position+Vector3.up*0.1F, 10.0F);
				senceData.root.rigidbody.AddForce(myTransform.forward * 6, ForceMode.VelocityChange);
				
				#endregion
				
				SoundManage.Instance.PlaySingle(clip);
				
				// Puts the child weapon back in its Awake pose, so the pooled object is reused in
				// the same shape.
				weapon.localPosition = localPosition;
				weapon.localRotation = localRotation;
				// A non-kinematic body is stopped and given its gravity back.
				if( fireBottle.rigidbody && !fireBottle.rigidbody.isKinematic ) {
					fireBottle.rigidbody.velocity = Vector3.zero;
					fireBottle.rigidbody.useGravity = true;
				}
				
				Move = false;
				// Ends any first-person arc, so Update stops moving the bottle.
				isThrow = false;
				
				//切换到空状态
				HelpStand.instance.StandHandle(1F,null,0);
				
				// Bomb has already taken the damage from life; it is read again here for the damage
				// number, overwriting the default of 1 set in Awake.
				GetDamage();
				// Damage numbers and the combo count are shown only at quality 200 or more.
				if( (int)GlobalInf.CurrentQuality >= 200 ) {
					sceneUIManage.ShowDamage(other.transform,(int)this.Damage,realAttack);
					sceneUIManage.ShowComboCount(1);
				}
				// Life-change messages are sent only outside inSGameFPS.
				if( false == ExecuteEnter.inSGameFPS ) {
					//角色的生命值改变
					DispatchMessage.Instance().MessageDispatch(1,2,Message.LIFE_IS_CHANGE );
				}
				
				// Firecracker and grenade ids reuse the shared bomb particle, played at the
				// collider's position.
				if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.FireCracker_ID 
					|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Grenade_id 
					|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.SecondGrenade_ID ) {
					if( (int)GlobalInf.CurrentQuality >= 200 ) {
						childWeaponData.BombParticleInstance.transform.position = other.transform.position;
						childWeaponData.BombParticleInstance.Play();
					}
				}
				
				if( (int)GlobalInf.CurrentQuality >= 200 ) {
					if( null != gasIns ) {
						gasIns.transform.position = fireBottle.position;
						NGUITools.SetActive(gasIns,true);
						// Flask plays the gas system together with its children; other weapons
						// tint it red and play only the root system.
						if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Flask_ID ) {
							gasIns.GetComponent<ParticleSystem>().Play(true);
						}
						else {
							gasIns.GetComponent<ParticleSystem>().startColor = Color.red;
							gasIns.GetComponent<ParticleSystem>().Play(false);
						}
					}
					if( null != brokenIns ) {
						// The broken-glass burst is tinted green for fire bottle, bottle and
						// flask, white for coffee cup and orange for egg.
						if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.FireBottle_id
							|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Bottle_ID
							|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Flask_ID  ) {
							brokenIns.SetActiveRecursively(true);
							brokenIns.transform.position = fireBottle.position;
							brokenIns.GetComponent<ParticleSystem>().startColor = new Color(28.0F/255,156.0F/255,65.0F/255);
							
							brokenIns.GetComponent<ParticleSystem>().Play(true);
						}
						else if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.CoffeeCup_ID ) {
							brokenIns.SetActiveRecursively(true);
							brokenIns.transform.position = fireBottle.position;
							brokenIns.GetComponent<ParticleSystem>().startColor = new Color(1.0F,1.0F,1.0F);
							
							brokenIns.GetComponent<ParticleSystem>().Play(true);
						}
						else if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Egg_ID ) {
							brokenIns.SetActiveRecursively(true);
							brokenIns.transform.position = fireBottle.position;
							brokenIns.GetComponent<ParticleSystem>().startColor = new Color(1.0F,127.0F/255,0);
							
							brokenIns.GetComponent<ParticleSystem>().Play(true);
						}
					}
				}
				
				// Every hit ends with the bottle going back to the pool.
				if(null != ThrowWeaponCreateState<Weapon>.Instance())
				ThrowWeaponCreateState<Weapon>.Instance().MyThrowWeaponPool.Store(fireBottle);
			}
		}
	}
	
	
	void OnTriggerStay ( Collider other ) {
		if( other.CompareTag("collision") || other.CompareTag("root") ) {
			// When `hasAttack` is set, a lingering contact only stores the bottle in the pool.
			if( hasAttack ) {
				if(null != ThrowWeaponCreateState<Weapon>.Instance())
					ThrowWeaponCreateState<Weapon>.Instance().MyThrowWeaponPool.Store(fireBottle);
				return;
			}
			// Otherwise this runs the same impact sequence as OnTriggerEnter, without the
			// one-second gate.
			hasAttack = true;
			bool realAttack = true;
			//扔出去的武器就隐藏策略。20101201 1.8.20
			preTime = Time.realtimeSinceStartup;
			
			Bomb ( other, fireBottle, forceToPlayer, forceToEnvironment,realAttack );
			
			#region 屏幕摇晃, 20101126 1.8.14
			senceData.gunShake.Play("GunScreenShake");
			#endregion
			
			#region 攻击到人的时候使人弹起, 炸弹给人身上施加力的作用20101126 1.8.14
			
			//施加力的作用
			senceData.root.rigidbody.AddExplosionForce(11000, senceData.root.position+Vector3.up*0.1F, 10.0F);
			senceData.root.rigidbody.AddForce(myTransform.forward * 6, ForceMode.VelocityChange);
			
			#endregion
			
			SoundManage.Instance.PlaySingle(clip);
			
			weapon.localPosition = localPosition;
			weapon.localRotation = localRotation;
			if( fireBottle.rigidbody && !fireBottle.rigidbody.isKinematic ) {
				fireBottle.rigidbody.velocity = Vector3.zero;
				fireBottle.rigidbody.useGravity = true;
			}
			
			Move = false;
			isThrow = false;
			
			//切换到空状态
			HelpStand.instance.StandHandle(1F,null,0);
			
			GetDamage();
			
			if( (int)GlobalInf.CurrentQuality >= 200 ) {
				sceneUIManage.ShowDamage(other.transform,(int)this.Damage,realAttack);
				sceneUIManage.ShowComboCount(1);
			}
			
			if( false == ExecuteEnter.inSGameFPS ) {
				//角色的生命值改变
				DispatchMessage.Instance().MessageDispatch(1,2,Message.LIFE_IS_CHANGE );
			}
			
			if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.FireCracker_ID 
				|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Grenade_id 
				|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.SecondGrenade_ID ) {
				if( (int)GlobalInf.CurrentQuality >= 200 ) {
					childWeaponData.BombParticleInstance.transform.position = other.transform.position;
					childWeaponData.BombParticleInstance.Play();
				}
			}
			
			if( (int)GlobalInf.CurrentQuality >= 200 ) {
				if( null != gasIns ) {
					gasIns.transform.position = fireBottle.position;
					NGUITools.SetActive(gasIns,true);
					if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Flask_ID ) {
						gasIns.GetComponent<ParticleSystem>().Play(true);
					}
					else {
						gasIns.GetComponent<ParticleSystem>().startColor = Color.red;
						gasIns.GetComponent<ParticleSystem>().Play(false);
					}
				}
				if( null != brokenIns ) {
					if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.FireBottle_id
						|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Bottle_ID
						|| childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Flask_ID ) {
						brokenIns.SetActiveRecursively(true);
						brokenIns.transform.position = fireBottle.position;
						brokenIns.GetComponent<ParticleSystem>().startColor = new Color(28.0F/255,156.0F/255,65.0F/255);
						
						brokenIns.GetComponent<ParticleSystem>().Play(true);
					}
					else if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.CoffeeCup_ID ) {
						brokenIns.SetActiveRecursively(true);
						brokenIns.transform.position = fireBottle.position;
						brokenIns.GetComponent<ParticleSystem>().startColor = new Color(1.0F,1.0F,1.0F);
						
						brokenIns.GetComponent<ParticleSystem>().Play(true);
					}
					else if( childWeaponData.selectWeapon == PublicWeaponData.WeaponID.Egg_ID ) {
						brokenIns.SetActiveRecursively(true);
						brokenIns.transform.position = fireBottle.position;
						brokenIns.GetComponent<ParticleSystem>().startColor = new Color(1.0F,127.0F/255,0);
						
						brokenIns.GetComponent<ParticleSystem>().Play(true);
					}
				}
			}
			
			if(null != ThrowWeaponCreateState<Weapon>.Instance())
			ThrowWeaponCreateState<Weapon>.Instance().MyThrowWeaponPool.Store(fireBottle);
		}
	}
	
	/// <summary>
	/// Replaces Damage with the table value for the weapon now selected.
	/// </summary>
	private void GetDamage () {
		//取得伤害, 20101122 1.8.4
		Damage = PublicWeaponData.GetWeaponDamage(childWeaponData.selectWeapon);
	}
}
