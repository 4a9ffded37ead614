/*
 * Drives one stab: while inMove it slides along its local down axis, and on first touching the
 * player it runs WaitReadyToAttack, which knocks the player back, applies damage and pins the stab
 * to the spine. A stab that reaches a bound or the ground first, or stays pinned for 12 seconds,
 * returns to TrapWallControl.Instance's stack and leaves its StabList. OnEnable and OnDisable
 * reset the flags so pooled stabs start fresh.
 */
using UnityEngine;
using System.Collections;
/// <summary>
///控制陷阱墙的刺的移动及攻击行为。
/// </summary>
public class TrapWallStabControl : MonoBehaviour
{

	private Transform myTransfrom;
	//刺的移动速度
	private float speed=10f;
	private bool isFirst;
	
	private bool inMove;
	
	public bool InMove
	{
		set
		{
			inMove=value;	
		}
		get
		{
			return inMove;	
		}
	}
	
	
	//刺的攻击力
	private float damage;

	public AudioClip clip;
	
	private bool attackPlayer;
	private Vector3 startPos;

	private PublicSenceData senceData;
	
	private float implus=200;
	

		
	public AudioClip shotClip;
	public AudioClip atkClip;
	
	private float randomRotation;
	
	//重用机制
	private float timer;
	private float lifeTime=12f;
	
	void Awake()
	{
		myTransfrom=transform;
		inMove=false;
		damage=5;
	}
	void Start()
	{
		senceData=Camera.main.GetComponent<PublicSenceData>();
		startPos=myTransfrom.position;
	}
	void Update()
	{
		if(inMove)
		{
			Move();
		}
		//读取刺的生命时间
		if(attackPlayer)
		{
			timer+=Time.deltaTime;
			if(timer>=lifeTime)
			{
				timer=0;
				TrapWallControl.Instance.PushStab(myTransfrom);
				TrapWallControl.Instance.StabList.Remove(myTransfrom);
			}
		}
		
	}
	void OnTriggerEnter(Collider other)
	{
		if(!inMove)
		{
			return;
		}
		if(other.CompareTag("Player") || other.CompareTag("root") || other.CompareTag("collision") || other.CompareTag("PlayerExtra"))
		{
			// isFirst makes the hit effects and attack run once per activation even if several
			// player colliders are touched.
			if(isFirst)
			{

				isFirst=false;
				StartCoroutine(WaitReadyToAttack());
				SoundManage.Instance.PlaySingle(atkClip);
				// The particle effect only plays above medium quality.
				if(GlobalInf.CurrentQuality>Quality.Medium)
				{
					GameObject jamEff=senceData.GetJamEff();
					jamEff.transform.parent=senceData.root;
					jamEff.transform.localPosition=Vector3.zero;
					jamEff.transform.LookAt(Camera.main.transform);
					jamEff.GetComponent<ParticleSystem>().Play(true);
				}
				senceData.gunShake.Play("GunScreenShake");
			}
		}
		
		// Once pinned to the player, bounds and ground no longer recycle the stab; the 12-second
		// timer does.
		if(!attackPlayer)
		{
			
			if(other.CompareTag("myBound") || other.CompareTag("ground"))
			{
				TrapWallControl.Instance.PushStab(myTransfrom);
				TrapWallControl.Instance.StabList.Remove(myTransfrom);
				isFirst=false;
				InMove=false;
				
			}
		}
	}
	/// <summary>
	/// 当刺再一次激活时，重置一些属性，对象池机制需要
	/// </summary>
	void OnEnable()
	{
		isFirst=true;
		inMove=false;
		attackPlayer=false;
		startPos=myTransfrom.position;
		soundFirst=true;
	}
	/// <summary>
	/// 对刺进行禁用
	/// </summary>
	void OnDisable()
	{
		isFirst=true;
		inMove=false;
		attackPlayer=false;
		soundFirst=true;
	}
	public void Move()
	{
		if(soundFirst)
		{
			soundFirst=false;
			SoundManage.Instance.PlaySingle(shotClip);
		}
		// At speed 10 this moves 10 units per second, about 0.17 units in a 60 fps frame.
		transform.Translate(-Vector3.up*Time.deltaTime*speed);
	}
	bool soundFirst=true;
	private IEnumerator WaitReadyToAttack()
	{
		//控制老虎进入受攻击状态
		DispatchMessage.Instance().MessageDispatch(1,0,Message.Stand_To_InAttack,0,null);
		yield return null;
		// The impulse of 200 points from where the stab was enabled to where it hit, so the push
		// follows the stab's travel.
		Vector3 forceDir=myTransfrom.position-startPos;
		senceData.root.rigidbody.AddForce(forceDir.normalized*implus,ForceMode.Impulse);
		HelpStand.instance.StandHandle(1,null,0);
		randomRotation=Random.Range(0,360);
		
		GetDamage();
		// damage is refreshed from the trap-wall weapon value before being subtracted from life.
		GameVar.ChangeLife(-damage);
		DispatchMessage.Instance().MessageDispatch(1,2,Message.LIFE_IS_CHANGE,0,null);
		
		//定位到玩家高度
		myTransfrom.parent=senceData.spine;
		myTransfrom.position=senceData.spine.position;
		myTransfrom.rigidbody.isKinematic=true;
		attackPlayer=true;
		inMove=false;
		
	}
	private void GetDamage()
	{
		damage=PublicWeaponData.GetWeaponDamage(PublicWeaponData.WeaponID.TrapWall_id);
	}
}
