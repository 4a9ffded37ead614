/*
 * Fires continually at a bone of the scene's character. It starts aimed at spine2 and picks a
 * random bone from PublicSenceData every two seconds.
 */
using UnityEngine;

public class SauceControl : GunControlBase 
{
	private const float changeTime = 2.0f;	//切换的时间间隔
	private Transform target;
	private PublicSenceData senceData;
	
	void Awake()
	{
		myTransform = transform;
		//开枪间隔
		fireRate = 0.2f;
		timer = fireRate;
		implus = 40;
		damage = 1;
	}
	
	void Start()
	{
		rocketPool = AKRocketPool.Instance();
		senceData = Camera.main.GetComponent<PublicSenceData>();
		target = senceData.spine2;
		base.Start();
	}
	
	void Update()
	{
		// The same timer field is set to fireRate in Awake and reset here every 2 seconds.
		timer += Time.deltaTime;
		
		if(timer >= changeTime)
		{
			target = senceData.GetRandomBone();
			timer = 0;
		}
		//击发一直向person发射炮弹
		Attack(target);
	}
	
	public override void Attack(Transform target)
	{
		base.Attack (target);
	}
	
	void OnEnable()
	{
		// Rocket damage is applied again each time the object is enabled.
		Rocket.SetDamage(damage);
		
		if(senceData == null)
		{
			senceData = Camera.main.GetComponent<PublicSenceData>();
		}
	}
}
