/*
 * Spins a saw blade and plays its sound every frame, then deactivates the saw 10 seconds after it
 * was enabled. Touching an object tagged root or collision sends a smooth-attack message and, for
 * non-kinematic bodies, pushes the character root and may show blood. At most once per second, a
 * hit also subtracts the selected weapon's damage from life and refreshes the life UI.
 */
using UnityEngine;

public class SawControl : MonoBehaviour 
{
	private Transform myTrans;
	public Transform sawWed;
	
	private PublicSenceData senceData;
	private PublicWeaponData weaponData;
	
	#region 音频
	public AudioClip clip;
	#endregion
	
	private bool attack;
	
	const float rotateSpeed = 1000.0f;
	
	private float force = 50.0f;
	
	private float forceMul = 5.0f;
	
	private float damage;
	
	const float dur = 1.0f;
	
	private float activeTime; 
		
	public Renderer[] renders;
	
	private UIManageScene sceneUIManage;

	void Awake()
	{
		myTrans = transform;
		
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		
		sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
	}
	
	void OnEnable()
	{
		attack = false;
		
		activeTime = Time.time;
	}
	
	void Start() 
	{
		senceData = Camera.main.GetComponent<PublicSenceData>();
	}
	
	void Update() 
	{	
		// activeTime is reset in OnEnable, so each activation gets a full 10 seconds.
		if(Time.time - activeTime >= 10f)
		{
			SoundManage.Instance.myAudio.Stop();
			gameObject.SetActiveRecursively(false);
		}
		// Turns the blade around its own forward axis by rotateSpeed scaled by the frame time.
		sawWed.RotateAround(sawWed.forward,rotateSpeed * Time.deltaTime);
		
		SoundManage.Instance.PlaySingle(clip);
	}
	
	private float preTime;
	
	void OnTriggerEnter(Collider other)
	{		
		if(other.CompareTag("root") || other.CompareTag("collision"))
		{ 	
			DispatchMessage.Instance().MessageDispatch(1,
				0,Message.To_Smooth_Attack,0,null);
			
			// Only a non-kinematic rigidbody triggers the knockback and blood.
			if((bool)other.rigidbody && (!other.rigidbody.isKinematic))
			{
				Vector3 hitPos = other.transform.position - myTrans.position;
			
				hitPos.y = 0;
				
				hitPos.z = 0;
				
				// Adds a unit velocity change to the root, pointing from the root toward the saw.
				senceData.root.rigidbody.AddForce((myTrans.position - senceData.root.position).normalized
					,ForceMode.VelocityChange);
				
				attack = true;
				
				if(GlobalInf.CurrentQuality >= Quality.Medium)
				{
					GameObject blood = senceData.gushBloodEffects.GetBloodEffects();
    				blood.transform.position = other.transform.position;
					
					ParticleSystem tmp = senceData.gushBloodEffects.GetEffect(blood);
					
					tmp.Play(true);
				}
			}
			
			// preTime starts at 0, so the first hit deals damage at once; later hits within dur (1
			// s) only push.
			if(Time.time - preTime > dur)
			{
				preTime = Time.time;
				
				GetDamage();
			
				GameVar.ChangeLife(-damage);
				
				//变化生命值之后更新生命值UI
				DispatchMessage.Instance().MessageDispatch(1,
					2,Message.LIFE_IS_CHANGE,0,null);
					
				if(GlobalInf.CurrentQuality >= Quality.Medium)
				{
					sceneUIManage.ShowDamage(other.transform,(int)damage,false);
						
					sceneUIManage.ShowComboCount(1);
				}
			}
			
			HelpStand.instance.StandHandle(1.0f);
		}
		
	}
	
	/// <summary>
	/// Damage is read at hit time, so a change of selected weapon applies from the next damaging
	/// hit.
	/// </summary>
	private void GetDamage()
	{
		damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon); 	
	}
}
