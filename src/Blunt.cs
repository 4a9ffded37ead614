/*
 * Melee weapon driven by one animation clip, "Take 001". Attack plays or queues a swing. Update
 * resets the orientation for the selected weapon and hides the weapon once the clip stops.
 * OnCollisionEnter counts a hit only in the late part of the swing. A hit sends boss and UI
 * messages, subtracts life, pushes the hit body and the scene root, shakes the camera, and shows
 * effects at medium quality or above.
 */
using UnityEngine;

public class Blunt : MonoBehaviour {
	
	/// <summary>
	/// Fraction of the swing after which another Attack call is queued rather than ignored.
	/// </summary>
	private const float ATTACK_AGAIN_FG = 0.7f;
	
	private Transform myTrans;
	public Animation myAni;
	private float damage;
	private PublicWeaponData weaponData;
	public float attackTime = 0.7f;
	private PublicSenceData senceData;
	private UIManageScene sceneUIManage;
	private GameObject bloodEffects;					//流血的血效
	public float forceMul;
	public int forceDir = 1;
	public float aniSpeed = 1f;
	public GameObject weapon;
	public AudioClip clip;
	public bool forwarForce;
	
	public AudioClip rollClip;
	public bool multiAttack;
	
	/// <summary>
	/// Limits a swing to one hit unless multiAttack is set.
	/// </summary>
	private bool hasColl;
	private float preTime;

	public Renderer render;
	
	void Awake()
	{
		myTrans = transform;
		// WrapMode.Once lets isPlaying turn false at the clip's end, which Update relies on.
		myAni["Take 001"].wrapMode = WrapMode.Once;
		myAni["Take 001"].speed = aniSpeed;
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		senceData = Camera.main.GetComponent<PublicSenceData>();
		sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
	}
	
	void OnEnable()
	{
		if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Fence_ID)
		{
			myTrans.localEulerAngles = new Vector3(-90f, 0f, 0f);
		}
		else if (weaponData.selectWeapon == PublicWeaponData.WeaponID.SamuraiSword_ID)
		{
			myTrans.localEulerAngles = new Vector3(0f, 180, 0f);
		}
		else
		{
			myTrans.localEulerAngles = Vector3.zero;
		}
	}
	
	void Update ()
	{
		if (!myAni.isPlaying)
		{
			if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Fence_ID)
			{
				myTrans.localEulerAngles = new Vector3(-90f, 0f, 0f);
			}
			else if (weaponData.selectWeapon == PublicWeaponData.WeaponID.SamuraiSword_ID)
			{
				myTrans.localEulerAngles = new Vector3(0f, 180, 0f);
			}
			else
			{
				myTrans.localEulerAngles = Vector3.zero;
			}
			weapon.gameObject.SetActiveRecursively(false);
		}
		else if (myAni["Take 001"].normalizedTime < attackTime)
		{
			// Before attackTime, hasColl is cleared every frame so each new swing can land a hit.
			SoundManage.Instance.PlaySingle(rollClip);
			hasColl = false;
		}
	}

	public void Attack()
	{
		if (myAni.isPlaying)
		{
			// At normalizedTime 0.5 a call is ignored. At 0.8 the swing is queued to run after the
			// current one ends.
			if (myAni["Take 001"].normalizedTime >= ATTACK_AGAIN_FG)
			{
				myAni.PlayQueued("Take 001", QueueMode.CompleteOthers);
			}
		}
		else
		{
			myAni.Play("Take 001");
		}
	}
	
	//是否可以攻击
	public bool AbleAttack()
	{
		bool able = false;
		if (myAni.isPlaying)
		{
			able = false;
		}
		else
		{
			able = true;
		}
		
		return able;
	}
	
	void OnCollisionEnter(Collision collision){
		if (hasColl)
		{
			return;
		}
		
		// With multiAttack, hits are spaced at least 0.1 s apart instead of one per swing.
		if(multiAttack && Time.time - preTime < 0.1f){
			return;
		}
		
		// Only bodies with a rigidbody are hit, and only after the swing passes attackTime.
		if (collision.rigidbody && myAni["Take 001"].normalizedTime > attackTime)
		{
			if (collision.rigidbody.CompareTag("root") || collision.rigidbody.CompareTag("collision") || collision.rigidbody.CompareTag("PlayerExtra"))
			{
				if(!multiAttack){
					hasColl = true;
				}
				else{
					preTime = Time.time;
				}
				
				DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_boss, Message.Stand_To_InAttack, 0.0, null);
				GetDamage();
				// Damage is looked up fresh for the selected weapon just before life is reduced.
				GameVar.ChangeLife(-damage);
				DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_uimanage, Message.LIFE_IS_CHANGE, 0.0, null);
				
				if (GlobalInf.CurrentQuality >= Quality.Medium)
				{
					sceneUIManage.ShowDamage(collision.transform, (int)damage, true);
					sceneUIManage.ShowComboCount(1);
				}
				
				// VelocityChange ignores mass, and forceDir can reverse the push.
				collision.rigidbody.AddForce(myTrans.forward * forceMul * forceDir, ForceMode.VelocityChange);
				
				if(forwarForce){
					senceData.root.rigidbody.AddForce(myTrans.forward * forceMul * forceDir, ForceMode.VelocityChange);
				}
				else{
					senceData.root.rigidbody.AddForce(Vector3.down * forceMul, ForceMode.VelocityChange);
				}
				
				
				HelpStand.instance.StandHandle(1f, null, 0);
				
				senceData.gunShake.Play("GunScreenShake");
				if (GlobalInf.CurrentQuality >= Quality.Medium)
				{
					GameObject jamEffs = senceData.GetJamEff();
					jamEffs.transform.parent = senceData.root;
					jamEffs.transform.localPosition = Vector3.zero;
					jamEffs.transform.LookAt(Camera.main.transform);
					jamEffs.GetComponent<ParticleSystem>().Play(true);
				}
				
				SoundManage.Instance.PlaySingle(clip, false);
			}
		}
	}
	
	private void GetDamage()
	{
		damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
	}
}
