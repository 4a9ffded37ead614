/*
 * Sets up a rifle with fire rate 0.2 and damage 1 that starts aimed at spine2 and passes its
 * current target to base Attack each frame. The target switches to a random bone every two
 * seconds.
 */
using UnityEngine;

public class GunAKControl : GunControlBase 
{
	private const float changeTime = 2.0f;
	
	private Transform target;
	
	private PublicSenceData senceData;
	
	public Renderer render;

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
		
		base.Start();
    }
	
	void Update () 
	{
		// The same timer drives base firing, which also adds to and zeroes it.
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
		// OnEnable precedes Start on first activation, hence this lazy fetch.
		if(senceData == null)
		{
			senceData = Camera.main.GetComponent<PublicSenceData>();
		}
	}
}
