/*
 * Sets up an extinguisher gun with fire rate 0.2 and damage 1, aimed first at spine2, and keeps
 * childRocket hidden until firing shows it. Each frame it passes its current target to base
 * Attack.
 */
using UnityEngine;

public class ExtinguisherControl : GunControlBase 
{
	private const float changeTime = 2.0f;
	
	private Transform target;
	
	private PublicSenceData senceData;

	void Awake () 
	{
		myTransform = transform;
		
		fireRate = 0.2f;
		timer = fireRate;
		
		implus = 40f;
		
		damage = 1;
    }
	void Start () 
	{
		rocketPool = AKRocketPool.Instance();
		
		senceData = Camera.main.GetComponent<PublicSenceData>();
		
		target = senceData.spine2;

		childRocket.gameObject.SetActiveRecursively(false);
		
		base.Start();
    }
	
	void Update () 
	{
		// timer is also advanced and zeroed by the base firing code, so the two-second random-bone
		// switch counts from whichever reset came last.
		timer += Time.deltaTime;
		
		if(timer >= changeTime)
		{
			target = senceData.GetRandomBone();
			
			timer = 0f;
		}	
		
		Attack(target);
    }
	
	override public void Attack(Transform target)
	{
		base.Attack(target);
	}
	
	void OnEnable()
	{
		Rocket.SetDamage(damage);
		// Unity calls OnEnable before Start on first activation, so the scene data is fetched here
		// while it is still missing.
		if(senceData == null)
		{
			senceData = Camera.main.GetComponent<PublicSenceData>();
		}
		
	}
}
