/*
 * Holds the firing logic shared by the gun components: subclasses set fireRate, damage, timer and
 * myTransform in Awake, this Start binds scene and weapon data, and Attack runs each frame. Attack
 * does nothing while UI is open, and in Commond mode it aims at a body bone and fires on a timer.
 * In unique-skill mode it fires on touch, and in first-person mode it hands over to
 * FirstPersonShot, which fires toward the crosshair. Each shot takes a pooled projectile, places
 * it at rocketPos and targets it through the component of the selected weapon, while flame weapons
 * toggle childRocket and a looping sound instead.
 */
using UnityEngine;

public class GunControlBase : MonoBehaviour 
{
	/// <summary>
	/// Minimum seconds between shots, set by each subclass in Awake, which also starts timer at
	/// this value so the first Commond-mode check can fire at once.
	/// </summary>
	protected float fireRate;
	public Transform rocketPos;
	/// <summary>
	/// Last spawned projectile; also holds a pre-spawned fire-rocket between frames until it is
	/// launched.
	/// </summary>
	protected Transform rocketInstance;
	protected RocketPool rocketPool;
	protected int damage;
	
	protected float implus;
	
	protected Transform myTransform;
	/// <summary>
	/// Accumulator compared with fireRate in Commond mode; some subclasses also read and reset it
	/// for their own target switching.
	/// </summary>
	protected float timer;
	
	private PublicWeaponData weaponData;
    private PublicSenceData baseSenceData;
	
	private float dev = 1.0f;
	
	/// <summary>
	/// Shared raycast result that FirstPersonShot and SetArrowTarget both overwrite, so any value
	/// needed later must be copied before calling the other.
	/// </summary>
	protected RaycastHit hit;

	/// <summary>
	/// Shoot particle taken from PublicWeaponData; assigned only at Medium quality or above, so
	/// each use is guarded by that quality check.
	/// </summary>
	protected Transform muzzleFlash;
	protected Animation gunAnimation;
	
	protected UIManageScene uiManage;
	
		//firegun childrocket 
	public Transform childRocket;
	
	public AudioClip clip;
	
	public bool loop = true;
	
	/// <summary>
	/// Layer mask for layer 13, cast against by SetArrowTarget to find the aim point.
	/// </summary>
	protected int layer = 1 << 13;
	
	/// <summary>
	/// Layer mask for layer 9; a hit here turns the crosshair red and makes the hit transform the
	/// projectile's parent target.
	/// </summary>
	protected int playerLayer = 1 << 9;
	
	/// <summary>
	/// Ray length for SetArrowTarget, shorter than the 100 used by the casts in FirstPersonShot.
	/// </summary>
	protected float dis = 50;
	
	/// <summary>
	/// Aim candidates filled in Start; Attack picks by index range, so the order root, spine2,
	/// arms, thighs, feet must be kept.
	/// </summary>
	private Transform[] bodys;
	
	/// <summary>
	/// Time and index of the last random bone choice; a choice is kept for at least one second.
	/// </summary>
	private float preSelectTime;
	private int bodyIndex;
	
	/// <summary>
	/// Time of the last first-person shot, used to limit non-flame weapons to one shot per
	/// fireRate.
	/// </summary>
	private float preTime;
	private float preShotTime;
	/// <summary>
	/// True when no fire-rocket is waiting on the gun; cleared on pre-spawn and set again on
	/// launch, so at most one waits at a time.
	/// </summary>
	private bool hasShot = true;
	
	public void Start()
	{
		baseSenceData = Camera.main.GetComponent<PublicSenceData>();
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		if(GlobalInf.CurrentQuality >= Quality.Medium)
		{
			// The flash is moved under this gun at rocketPos's local pose, then left inactive and
			// stopped until a shot plays it.
			muzzleFlash = weaponData.ShootParticleInstance;
			muzzleFlash.parent = transform;
			muzzleFlash.localPosition = rocketPos.localPosition;
			muzzleFlash.localRotation = rocketPos.localRotation;
			NGUITools.SetActive(weaponData.ShootParticleInstance.gameObject, false);
			muzzleFlash.GetComponent<ParticleSystem>().Stop(true);
		}
		gunAnimation = this.transform.GetComponent<Animation>();
		// Found by object name, so the scene needs a UI Root object carrying UIManageScene.
		uiManage = GameObject.Find("UI Root").GetComponent< UIManageScene>();
		
		bodys = new Transform[8];
		
		bodys[0] = baseSenceData.root;
		bodys[1] = baseSenceData.spine2;
		bodys[2] = baseSenceData.l_arm;
		bodys[3] = baseSenceData.r_arm;
		bodys[4] = baseSenceData.l_thigh;
		bodys[5] = baseSenceData.r_thigh;
		bodys[6] = baseSenceData.l_foot;
		bodys[7] = baseSenceData.r_foot;
    }

	virtual public void Attack(Transform target)
	{
		//防止因太空人死亡而将muzzleFlash destory了
		//会发生定位不准问题（旋转小武器，太空人不转动）
		if(GlobalInf.CurrentQuality >= Quality.Medium
		   && muzzleFlash.parent != myTransform)
		{
			// Re-attached whenever its parent has changed, restoring the local pose copied from
			// rocketPos.
			muzzleFlash.parent = myTransform;
			muzzleFlash.localPosition = rocketPos.localPosition;
			muzzleFlash.localRotation = rocketPos.localRotation;
		}
		
		// Open UI suspends firing for the frame: the flash stops and no aiming, timing or spawning
		// runs.
		if(DetectUIState.inUIState)
		{
			if(GlobalInf.CurrentQuality >= Quality.Medium
			   && muzzleFlash != null)
			    muzzleFlash.GetComponent<ParticleSystem>().Stop(true);
			return;
		}
		
		//自动瞄准
		if(WeaponVar.operateMode == WeaponOperateMode.Commond)
		{
			// Commond mode needs physics on the gun; FirstPersonShot makes the body kinematic
			// again.
			if(GetComponent<Rigidbody>().isKinematic)
				GetComponent<Rigidbody>().isKinematic = false;
				
			// Height bands pick the target: above the head it is always the root, otherwise a
			// random bone from indices 0-3, 4-5 or 6-7 by comparing with root and right-thigh
			// height. Random.Range's integer upper bound is exclusive, so (0,4) yields 0 to 3.
			if(myTransform.position.y > baseSenceData.head.position.y)
			{
				myTransform.LookAt(bodys[0]);
			}
			else if(myTransform.position.y > baseSenceData.root.position.y)
			{
				// A choice made at Time.time 5.0 stays until the first frame after 6.0 picks
				// again.
				if( (Time.time - preSelectTime) > 1.0f)
				{
					bodyIndex = Random.Range(0,4);
					preSelectTime = Time.time;
				}
				myTransform.LookAt(bodys[bodyIndex]);
			}
			else if(myTransform.position.y > baseSenceData.r_thigh.position.y)
			{
				if( (Time.time - preSelectTime) > 1.0f)
				{
					bodyIndex = Random.Range(4,6);
					preSelectTime = Time.time;
				}
				myTransform.LookAt(bodys[bodyIndex]);
			}
			else
			{
				if( (Time.time - preSelectTime) > 1.0f)
				{
					bodyIndex = Random.Range(6,8);
					preSelectTime = Time.time;
				}
				myTransform.LookAt(bodys[bodyIndex]);
			}
		}
		
		//技能武器从第三人称射击
		if(GameVar.UniqueSkillMode )
		{
			// Skill mode fires once per new touch rather than by fireRate, and always returns, so
			// the timed and first-person paths never run in it.
			if(Input.touchCount > 0)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Began)
				{
					if(UICamera.hoveredObject != null && UICamera.hoveredObject.CompareTag("UI"))
					return;
					
					//火焰枪的处理
					if(weaponData.selectWeapon == PublicWeaponData.WeaponID.FireGun_id
						||	weaponData.selectWeapon == PublicWeaponData.WeaponID.Extinguisher_ID)
					{
						// Flame weapons show the childRocket effect instead of taking a projectile
						// from the pool.
						SoundManage.Instance.PlayLongClip(clip, loop);
						NGUITools.SetActive(childRocket.gameObject, true);
						
						SetThirdTarget();
						return;
					}
					rocketInstance = rocketPool.New().GetRocket();
					rocketInstance.position = rocketPos.position;
					rocketInstance.rotation = rocketPos.rotation;

					NGUITools.SetActive(rocketInstance.gameObject, true);
							
					SetThirdTarget();
				}
			}
			else
			{
				SoundManage.Instance.StopLongClip();
			}

			return;
		}
		
		// True in first-person mode, which then owns firing for this frame.
		if(FirstPersonShot()) return;

		//Time > fireRate 发射rocket
		timer += Time.deltaTime;
		// With fireRate 0.2 at 60 frames per second, about twelve frames accumulate before a shot,
		// after which timer is zeroed.
		if(timer >= fireRate)
		{
			baseSenceData.guideMagScp.SetGuide(WeaponOperateMode.Commond, weaponData.selectWeapon);
			
			if(weaponData.selectWeapon == PublicWeaponData.WeaponID.FireGun_id
				|| weaponData.selectWeapon == PublicWeaponData.WeaponID.Extinguisher_ID)
			{
				// Flame weapons return before timer is reset, so they reach this branch on every
				// frame of Commond mode.
				return;
			}

			rocketInstance = rocketPool.New().GetRocket();
			rocketInstance.position = rocketPos.position;
			rocketInstance.rotation = rocketPos.rotation;

			SetThirdTarget();
				
			NGUITools.SetActive(rocketInstance.gameObject, true);
			
			// Parenting to the gun, setting local Euler (90,0,0) and then unparenting leaves the
			// bomb in world space, turned 90 degrees on X relative to the gun.
			if(weaponData.selectWeapon == PublicWeaponData.WeaponID.Rocket_Bomb_id)
			{
				rocketInstance.parent = myTransform;
				rocketInstance.localEulerAngles = new Vector3(90,0,0);
			}
			rocketInstance.parent = null;
			
			timer = 0f;
			
			// 发射特效
			if(GlobalInf.CurrentQuality >= Quality.Medium)
			{
				CancelInvoke();
				NGUITools.SetActive(weaponData.ShootParticleInstance.gameObject, true);
				Invoke("StopEffect",0.2f);
			}
			
			//set effect
			if(weaponData.selectWeapon != PublicWeaponData.WeaponID.NailGun_ID
				&& GlobalInf.CurrentQuality >= Quality.Medium)
			{
				muzzleFlash.GetComponent<ParticleSystem>().Play(true);
			}
			
			//set sound
			SoundManage.Instance.PlayLongClip(clip, loop);
			Debug.Log("play long clip: "+Time.time);
		}
		
		
	}
	
	/// <summary>
	/// Aims a fresh projectile at spine2 by calling SetTarget on the component its weapon uses; in
	/// skill mode a projectile with no Rocket is handled as a LaserRocket.
	/// </summary>
	private void SetThirdTarget()
	{
		//将穿透红外线锁定Spine2	
		
		if(weaponData.selectWeapon == PublicWeaponData.WeaponID.FireRocketGun_id)
		{
			rocketInstance.GetComponent<BombRocket>().SetTarget(baseSenceData.spine2.position, false);
		}
		else if(weaponData.selectWeapon == PublicWeaponData.WeaponID.LaserGun_id)
		{
			rocketInstance.GetComponent<LaserRocket>().SetTarget(baseSenceData.spine2.position, false);
		}
		else if(weaponData.selectWeapon == PublicWeaponData.WeaponID.Rocket_Bomb_id)
		{
			rocketInstance.GetComponent<FlyBomb>().SetTarget(baseSenceData.spine2.position, false);
		}
		//或者使用通用红外线锁定方法
		else if(GameVar.UniqueSkillMode)
		{
			if(rocketInstance.GetComponent<Rocket>() == null)
			{
				rocketInstance.GetComponent<LaserRocket>().SetTarget(baseSenceData.spine2.position, false);
			}
			else
			{
				rocketInstance.GetComponent<Rocket>().SetTarget(baseSenceData.spine2.position, false);
			}
		}
		else
		{
			rocketInstance.GetComponent<Rocket>().SetTarget(baseSenceData.spine2.position, false);
		}
	}
	
	/// <summary>
	/// Returns true exactly when the mode is first person, telling Attack to skip its timed path;
	/// every exit inside that mode yields true.
	/// </summary>
	protected bool FirstPersonShot()
	{
		bool returnVal = false;
		bool hitPlayer = false;

		if(WeaponVar.operateMode == WeaponOperateMode.First_Person)
		{
			if(!GetComponent<Rigidbody>().isKinematic)
				GetComponent<Rigidbody>().isKinematic = true;
			returnVal = true;
			hitPlayer = false;
			
			// The fire-rocket is pre-spawned under the muzzle's parent so it moves with the gun
			// until launched; hasShot and preShotTime allow one per fireRate.
			if(weaponData.selectWeapon == PublicWeaponData.WeaponID.FireRocketGun_id
				&& Time.time - preShotTime > fireRate
				&& hasShot )		//如果是烟花炸弹，第一个出来的烟花炸弹会导致枪械不能旋转变向，为此加上条件判断
			{
				hasShot = false;
				rocketInstance = rocketPool.New().GetRocket();
				rocketInstance.gameObject.SetActiveRecursively(true);
				rocketInstance.parent = rocketPos.parent;
				rocketInstance.position = rocketPos.position;
				rocketInstance.localEulerAngles = Vector3.zero;
			}
					
			if(Input.GetMouseButton(0))
			{
				if(UICamera.hoveredObject != null && UICamera.hoveredObject.CompareTag("UI"))
					return returnVal;
				
				baseSenceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person, weaponData.selectWeapon);
				
				// Flame weapons act on every held frame with no throttle, and their raycasts only
				// tint the crosshair.
				if(weaponData.selectWeapon == PublicWeaponData.WeaponID.FireGun_id
					|| weaponData.selectWeapon == PublicWeaponData.WeaponID.Extinguisher_ID)
				{
					SoundManage.Instance.PlayLongClip(clip, loop);
					NGUITools.SetActive(childRocket.gameObject, true);
					baseSenceData.gunShake.Play("GunScreenShake");
					if(gunAnimation != null)
						gunAnimation.Play();
					if(uiManage != null)
						uiManage.SetShotStarMode();

					timer = 0f;
					int mask = 1 << 13;
					if (!Physics.Raycast(Camera.main.ScreenPointToRay(uiManage.ShotStarScreenPos), out hit, 100.0f, mask))
						return returnVal;
			
					if (Physics.Raycast(Camera.main.ScreenPointToRay(uiManage.ShotStarScreenPos), out hit, 100.0f, playerLayer))
					{
						uiManage.SetShotStarColor(Color.red);
						hitPlayer = true;
					}
					else
					{
						uiManage.SetShotStarColor(Color.green);
					}

					return true;
				}

				timer += Time.deltaTime;

				// With fireRate 0.1, after a shot at Time.time 3.00 every frame before 3.10
				// returns here.
				if(Time.time - preTime < fireRate)
					return returnVal;
					
				else
				{
					preTime = Time.time;
					CancelInvoke();
					if(weaponData.selectWeapon != PublicWeaponData.WeaponID.NailGun_ID
						&& GlobalInf.CurrentQuality >= Quality.Medium
						&& muzzleFlash != null)
					{
						NGUITools.SetActive(muzzleFlash.gameObject, true);
						Invoke("StopEffect", 0.2f);
						muzzleFlash.GetComponent<ParticleSystem>().Play(true);
					}
					
					baseSenceData.gunShake.Play("GunScreenShake");
					
					timer = 0;
					
					if(weaponData.selectWeapon != PublicWeaponData.WeaponID.FireRocketGun_id)
						rocketInstance = rocketPool.New().GetRocket();
						
					int mask = 1 << 13;
					// A miss on layer 13 within 100 units ends the shot before the projectile is
					// positioned or shown.
					if (!Physics.Raycast(Camera.main.ScreenPointToRay(uiManage.ShotStarScreenPos), out hit, 100.0f, mask))
						return returnVal;
				
					RaycastHit playerHit;
					if (Physics.Raycast(Camera.main.ScreenPointToRay(uiManage.ShotStarScreenPos), out playerHit, 100.0f, playerLayer))
					{
						// A player hit replaces the aim point, so the projectile heads for what
						// the player ray struck.
						hit = playerHit;
						uiManage.SetShotStarColor(Color.red);
					}
					else
					{
						uiManage.SetShotStarColor(Color.green);
					}

					Vector3 dir = hit.point - rocketPos.position;

					dir.Normalize();
				
					//烟花炸弹为直线发射
					if(weaponData.selectWeapon == PublicWeaponData.WeaponID.FireRocketGun_id)
					{
						preShotTime = Time.time;
						rocketInstance.GetComponent<BombRocket>().SetTarget(hit.point, false);
						hasShot = true;		//调用begin方法一次
						rocketInstance.parent = null;
						rocketInstance.eulerAngles = new Vector3(0, 180, 0);
					}
					else
					{
						rocketInstance.eulerAngles = new Vector3(0, 0, 0);
					}
					if(weaponData.selectWeapon == PublicWeaponData.WeaponID.LaserGun_id)
					{
						rocketInstance.GetComponent<LaserRocket>().SetTarget(hit.point, false);
					}
					
					if(weaponData.selectWeapon == PublicWeaponData.WeaponID.Rocket_Bomb_id)
					{
						rocketInstance.eulerAngles = new Vector3(-90, 0, 0);
						rocketInstance.GetComponent<FlyBomb>().SetTarget(hit.point, false);
					}
						

					rocketInstance.position = rocketPos.position;
					NGUITools.SetActive(rocketInstance.gameObject, true);
					// Copied first because SetArrowTarget casts again into the shared hit field.
					Vector3 aimPoint = hit.point;
					SetArrowTarget();
					
					if(ExecuteEnter.inSGameFPS)
					{
						rocketInstance.LookAt(aimPoint);
					}
					rocketInstance.parent = null;
				}
				
				//播放长音效
				SoundManage.Instance.PlayLongClip(clip, loop);
				//播放长动画
				if(gunAnimation != null)
					gunAnimation.Play();
				if(uiManage != null)
						uiManage.SetShotStarMode();
				
			}
			else if(Input.GetMouseButtonUp(0))
			{
				if(uiManage != null)
					uiManage.CloseShotStar();
					
				if(baseSenceData.gunShake.isPlaying)
					baseSenceData.gunShake.Stop();
			
				if(HelpStand.instance != null)
					HelpStand.instance.StandHandle(1.0f,null,0);
				// Flame-type weapons hide their effect and stop the looped sound on release.
				if(weaponData.selectWeapon == PublicWeaponData.WeaponID.FireGun_id
					|| weaponData.selectWeapon == PublicWeaponData.WeaponID.Extinguisher_ID)
				{
					NGUITools.SetActive(childRocket.gameObject, false);
					SoundManage.Instance.StopLongClip();
					return returnVal;
				}
				if( GlobalInf.CurrentQuality >= Quality.Medium
					&& muzzleFlash != null)
				{
						NGUITools.SetActive(muzzleFlash.gameObject, false);
				}
				SoundManage.Instance.StopLongClip();
			}
			else
			{
				if(GlobalInf.CurrentQuality >= Quality.Medium
					&& muzzleFlash != null)
					NGUITools.SetActive(muzzleFlash.gameObject, false);
			}

			return returnVal;
		}

		return returnVal;
	}

#region 由于子弹发射完的同时不会停止播放音效(可能会产生影响) 况太空人死亡代码编写跟以下代码冲突，所以会爆出warning
	/// <summary>
	/// Returns early when Start never ran, leaving weaponData unset, or when ExecuteEnter.IsStopRun
	/// is set.
	/// </summary>
	void OnDisable()
	{
		if(ExecuteEnter.IsStopRun)
			return;
		if(weaponData == null)
			return;
		if(WeaponVar.operateMode == WeaponOperateMode.Commond)
		{
			if(GlobalInf.CurrentQuality >= Quality.Medium)
				NGUITools.SetActive(weaponData.ShootParticleInstance.gameObject, false);	
		}
		
		SoundManage.Instance.StopLongClip();
	}
	
	/// <summary>
	/// Invoked 0.2 s after a shot; CancelInvoke before each shot restarts that window, so rapid
	/// fire keeps the flash lit.
	/// </summary>
	private void StopEffect()
	{
		if( GlobalInf.CurrentQuality >= Quality.Medium
			&& muzzleFlash != null)
		{
			muzzleFlash.GetComponent<ParticleSystem>().Stop(true);
		}
	}
#endregion

#region arrow target
	/// <summary>
	/// Makes two casts from the crosshair, each at most dis long. The layer-13 hit sets the target
	/// point, and the player-layer hit picks the parent transform, with the scene root as the
	/// fallback. Both casts overwrite hit.
	/// </summary>
	void SetArrowTarget()
	{
		#region setting rocket target
		//设置发射物目标(将SetTarget拦截到Update函数，这将避免出现对象失去的问题)
		//现在希望如果击中范围内有敌人就将锁定改变(增加敌人命中率，周边未击中敌人就自动瞄准，固然增加一定在Update函数中)
		
		if(Physics.Raycast(Camera.main.ScreenPointToRay(uiManage.ShotStarScreenPos), out hit, dis,layer))
		{
			if( weaponData.selectWeapon == PublicWeaponData.WeaponID.FireRocketGun_id)
			{
				rocketInstance.GetComponent<BombRocket>().SetTarget(hit.point, false);
			}
			else if(weaponData.selectWeapon == PublicWeaponData.WeaponID.LaserGun_id)
			{
				rocketInstance.GetComponent<LaserRocket>().SetTarget(hit.point, false);
			}
			else if(weaponData.selectWeapon == PublicWeaponData.WeaponID.Rocket_Bomb_id)
			{
				rocketInstance.GetComponent<FlyBomb>().SetTarget(hit.point, false);
			}
			else
			{
				rocketInstance.GetComponent<Rocket>().SetTarget(hit.point, false);
			}
			
		}

		if(Physics.Raycast(Camera.main.ScreenPointToRay(uiManage.ShotStarScreenPos), out hit, dis,playerLayer))
		{
			if(weaponData.selectWeapon == PublicWeaponData.WeaponID.FireRocketGun_id)
			{
				//init target
				rocketInstance.GetComponent<BombRocket>().SetParent(hit.transform);
			}
			else if(weaponData.selectWeapon == PublicWeaponData.WeaponID.LaserGun_id)
			{
				//init target
				rocketInstance.GetComponent<LaserRocket>().SetParent(hit.transform);
			}
			else if(weaponData.selectWeapon == PublicWeaponData.WeaponID.Rocket_Bomb_id)
			{
				//init target
				rocketInstance.GetComponent<FlyBomb>().SetParent(hit.transform);
			}
			else
			{
				//init target
				rocketInstance.GetComponent<Rocket>().SetParent(hit.transform);
			}
		}
		else
		{
			if(weaponData.selectWeapon == PublicWeaponData.WeaponID.FireRocketGun_id)
			{
				//init target
				rocketInstance.GetComponent<BombRocket>().SetParent(baseSenceData.root);
			}
			else if(weaponData.selectWeapon == PublicWeaponData.WeaponID.LaserGun_id)
			{
				//init target
				rocketInstance.GetComponent<LaserRocket>().SetParent(baseSenceData.root);
			}
			else if(weaponData.selectWeapon == PublicWeaponData.WeaponID.Rocket_Bomb_id)
			{
				//init target
				rocketInstance.GetComponent<FlyBomb>().SetParent(baseSenceData.root);
			}
			else
			{
				//init target
				rocketInstance.GetComponent<Rocket>().SetParent(baseSenceData.root);
			}
		}
		#endregion
	}
#endregion
}
