/*
 * Moves a fired projectile and applies its hit. After SetTarget it flies along a fixed direction
 * (first stage). On hitting a "root" or "collision" trigger it switches to a backward second
 * stage, applies forces, life loss or rewards, shake and blood effects, and then returns itself to
 * AKRocketPool. It also deactivates after two seconds, and deactivates and returns to the pool if
 * it falls five units behind the scene root in z. Damage is one static value shared by every
 * rocket, written by the guns and overwritten by GetDamage on a hit.
 */
using UnityEngine;

public class Rocket : MonoBehaviour {
	public  float speed=40f;
	public float forceMul=3f;
	private Transform m_transfrom;
	private const float minDis = 0.1f;
	private float forceForRandom=10f;
	private float environmentForce=500f;
	private float count=100f;
	private float lifeTimer=2f;
	/// <summary>
	/// Static, so the last SetDamage or GetDamage call applies to all rockets.
	/// </summary>
	private static float damage;
	private bool first=true;
	private Vector3 randomForce;
	private float explosionForce = 3000f;
	private float radius=10f;
	
	private GameObject bloodEffects;
	
	private float timer;
	
	private PublicSenceData senceData;
	private PublicWeaponData weaponData;
	private UIManageScene sceneUIManage;
	
	private float seeDis=0.7f;
	/// <summary>
	/// Bit 9. It is used for the backward ray that records where blood should appear.
	/// </summary>
	private int playerLayer=1<<9;
	private RaycastHit hit;
	private Vector3 hitPos;
	
	void Start () 
	{
		senceData=Camera.main.GetComponent<PublicSenceData>();
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		m_transfrom = transform;
		sceneUIManage=GameObject.Find("UI Root").GetComponent<UIManageScene>();
	}
	private Vector3 dir;
	private Vector3 target;
	private bool trigger;
	private float secSpeed=20f;
	private bool firstStageMove=true;
	private bool hasShot;
	private bool secondStageMove;
	
	private Transform parent;
	
	private Vector3 effectPos;

	void Update () 
	{
		timer += Time.deltaTime;
		// The lifetime check only deactivates; the update continues for the rest of this frame.
		if (timer >= lifeTimer) {
			gameObject.SetActiveRecursively(false);
			
		}
		if (this.firstStageMove)
		{
			this.FirstStageMove();
		}
		else if (this.secondStageMove)
		{
			this.SecondStageMove();
		}
		// After a hit, the local position is snapped back to the parent's origin whenever it
		// drifts more than 0.5 from it.
		if (this.hasShot && Vector3.Distance(this.m_transfrom.localPosition, Vector3.zero) > 0.5f)
		{
			this.m_transfrom.localPosition = Vector3.zero;
		}
		// A rocket that ends up more than 5 units behind the root in z is deactivated and handed
		// back to the pool.
		if (this.m_transfrom.position.z < this.senceData.root.position.z - 5f)
		{
			gameObject.SetActiveRecursively(false);
			AKRocketPool.Instance().Store(new ObjectPoolRocketItem(this.m_transfrom));
		}
	}
	void OnEnable()
	{
		// Resets the lifetime so a reused rocket gets a full two seconds.
		timer=0f;
		senceData=Camera.main.GetComponent<PublicSenceData>();
		first=true;
	}
	public static void SetDamage(int tmpDamage)
	{
		damage=tmpDamage;
	}
	public static void SetDamage(float tmpDamage)
	{
		damage=tmpDamage;
	}
	
	private void AddPlayerForce()
	{
		
		// Each axis lies in [-10, 10], except z, which lies in [-10, 0], so the push never points
		// toward +z. The same impulse is applied to all four limbs.
		randomForce=new Vector3(Random.Range(-forceForRandom,forceForRandom),Random.Range(-forceForRandom,forceForRandom),Random.Range(-forceForRandom,0));
		
		senceData.l_thigh.rigidbody.AddForce(randomForce,ForceMode.Impulse);
		senceData.r_thigh.rigidbody.AddForce(randomForce,ForceMode.Impulse);
		
		senceData.l_hand.rigidbody.AddForce(randomForce,ForceMode.Impulse);
		senceData.r_foot.rigidbody.AddForce(randomForce,ForceMode.Impulse);
	}
	
	private void GetDamage()
	{
		// Replaces the shared static damage with the selected weapon's damage from
		// PublicWeaponData.
		damage=PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
	}
	
	public void SetTarget(Vector3 target,bool recycle=false)
	{
		this.target=target;
		firstStageMove=true;
		// The direction is computed once from the current position, so the caller must place the
		// rocket first. The recycle argument is ignored.
		dir=(target-transform.position).normalized;
		trigger=true;
		hasShot=false;
	}
	public void SetParent(Transform parent)
	{
		this.parent=parent;
		// Only stores the transform for blood placement; the rocket itself is not re-parented
		// here.
		hasShot=false;
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (ExecuteEnter.IsStopRun)
		{
			return;
		}
		// The bomb particle plays on every trigger entry with the fire-rocket gun selected, before
		// the trigger flag and tag are checked.
		if (weaponData.selectWeapon == PublicWeaponData.WeaponID.FireRocketGun_id)
		{
			this.weaponData.BombParticleInstance.transform.position = base.transform.position;
			this.weaponData.BombParticleInstance.Play(true);
		}
		// trigger is set by SetTarget and cleared on the first qualifying hit, so each shot is
		// processed at most once.
		if(trigger==false)
		{
			return;
		}
		if (other.CompareTag("root")||other.CompareTag("collision"))
		{
			this.hasShot = true;
			this.trigger =false;
			this.firstStageMove = false;
			this.secondStageMove =true;
			if (!GameVar.UniqueSkillMode)
			{

				// The sniper sends a different message and stand code (9 instead of 7).
				if (weaponData.selectWeapon != PublicWeaponData.WeaponID.Sniper_id)
				{
					DispatchMessage.Instance().MessageDispatch(1, 0, Message.To_Smooth_Attack, 0.0, null);
					HelpStand.instance.StandHandle(2f, this, 7);
				}
				else
				{
					DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0.0, null);
					HelpStand.instance.StandHandle(2f, this, 9);
				}
				if (other.rigidbody && !other.rigidbody.isKinematic)
				{
					// A non-kinematic body that is hit gets a velocity change of 3 opposite the
					// rocket's facing.
					other.rigidbody.AddForce(-base.transform.forward * 3f, ForceMode.VelocityChange);
				}
				this.AddPlayerForce();
			}
			if (!CarBase.carhit)
			{
				this.senceData.gunShake.Play("GunScreenShake");
			}
			if (!GameVar.UniqueSkillMode)
			{
				if (!ExecuteEnter.inSGameFPS)
				{
					// Outside the FPS mini game, the life loss uses the selected weapon's damage,
					// not the value a gun set.
					this.GetDamage();
					GameVar.ChangeLife(-damage);
				}
				else
				{
					other.transform.root.GetComponent<SGamePlayer>().ChangePlayerLife(-1);
					// Rewards are given only when life reaches exactly 0. A drops value of 1 gives
					// a configured prop item; otherwise 100 coins are added with a coin effect.
					if (other.transform.root.GetComponent<SGamePlayer>().GetPlayerLife() == 0)
					{
						if (other.transform.root.GetComponent<SGamePlayer>().drops == 1)
						{
							this.sceneUIManage.SetDrops(other.transform.position);
							int num2 = ReadConfigTable.GetRewardNum(3, 0);
							PropVar.SetPropNum(num2, 1);
							ThirdSGame.AddGift(num2);
						}
						else
						{
							int coins = 100;
							GameVar.SetSgameCoin(GameVar.GetSgameCoin() + coins);
							GameObject go = (GameObject)GameObject.Find("UI Root/CoinGemsEffect");
							Vector3 mousePos = Camera.main.WorldToScreenPoint(other.transform.position);
							Vector3 endPos = UICamera.currentCamera.ScreenToWorldPoint(mousePos);
							go.GetComponent<CoinGemsEffect>().GetCoinEffect(endPos, true);
							ThirdSGame.AddGift(-1);
						}
					}
				}
				if (this.weaponData.selectWeapon == PublicWeaponData.WeaponID.Sniper_id)
				{
					this.senceData.gunShake.Stop();
					this.senceData.gunShake.Play("GunScreenShake");
				}
				if ((int)GlobalInf.CurrentQuality >= 200)
				{
					// Shows the static damage cast to int. Inside the FPS mini game that is the
					// gun's value, not the 1 life subtracted.
					this.sceneUIManage.ShowDamage(other.transform, (int)damage, false);
					this.sceneUIManage.ShowComboCount(1);
				}
				if (!ExecuteEnter.inSGameFPS)
				{
					DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0.0, null);
				}
			}
			if (!ExecuteEnter.inSGameFPS && (int)GlobalInf.CurrentQuality >= 200)
			{
				GameObject bloodEffects = this.senceData.gushBloodEffects.GetBloodEffects();
				// With a parent, the effect sits at the local point last recorded by
				// FirstStageMove; otherwise it sits at the root's origin.
				if (this.parent != null)
				{
					bloodEffects.transform.parent = this.parent;
					bloodEffects.transform.localPosition = this.effectPos;
				}
				else
				{
					bloodEffects.transform.parent = this.senceData.root;
					bloodEffects.transform.localPosition = Vector3.zero;
				}
				bloodEffects.transform.LookAt(Camera.main.transform);
				ParticleSystem effect = this.senceData.gushBloodEffects.GetEffect(bloodEffects);
				effect.Play();
			}
			base.gameObject.SetActiveRecursively(false);
			AKRocketPool.Instance().Store(new ObjectPoolRocketItem(this.m_transfrom));
		}
	}
	private void OnDisable()
	{
		// Clears both stages so a re-enabled rocket stays still until SetTarget is called again.
		firstStageMove=false;
		secondStageMove=false;
	}
	
	private void FirstStageMove()
	{
		// Below quality 200 the public speed is lowered to 10 permanently for this rocket.
		if ((int)GlobalInf.CurrentQuality < 200)
		{
			this.speed=10f;
		}
		this.m_transfrom.Translate(this.dir * this.speed * Time.deltaTime, Space.World);
		
		// Casts 0.7 units backward on playerLayer and stores the hit point in the hit object's
		// local space for blood placement.
		if(Physics.Raycast(m_transfrom.position,-m_transfrom.forward,out hit,seeDis,playerLayer))
		{
			effectPos=hit.transform.InverseTransformPoint(hit.point);
		}
		
	}
	
	private void SecondStageMove()
	{
		if ((int)GlobalInf.CurrentQuality < 200)
		{
			this.speed=10f;
		}
		// The return direction follows the rocket's current backward facing, set earlier by the
		// gun's LookAt.
		this.dir = -this.m_transfrom.forward;
		this.m_transfrom.Translate(this.dir * Time.deltaTime * this.secSpeed, Space.World);
		// The second stage ends once the rocket's z is within 0.1 of the root's z.
		if (Mathf.Abs(this.m_transfrom.position.z - this.senceData.root.position.z) < 0.1f)
		{
			this.secondStageMove = false;
		}
	}
	private void AddForce()
	{
		// Pushes the root with a unit velocity change opposite the rocket's facing, or along it
		// for the slingshot.
		if (this.weaponData.selectWeapon != PublicWeaponData.WeaponID.Slingshot_ID)
		{
			this.senceData.root.rigidbody.AddForce(-this.m_transfrom.forward, ForceMode.VelocityChange);
		}
		else
		{
			this.senceData.root.rigidbody.AddForce(this.m_transfrom.forward, ForceMode.VelocityChange);
		}
	}
}
