/*
 * Sets up a gun with fire rate 0.2 and damage 2, then aims base Attack at the scene's spine every
 * frame. It also writes its damage into Rocket before every attack, not only when enabled.
 */
using UnityEngine;

public class BlackGunControl : GunControlBase 
{
	private PublicSenceData senceData;
	public Renderer render;
	
	void Awake () 
	{
		myTransform = transform;
		
		fireRate = 0.2f;
		timer = fireRate;
		
		implus = 20f;
		
		damage = 2;
		rocketPool = AKRocketPool.Instance();
    }
	void Start () 
	{
		senceData = Camera.main.GetComponent<PublicSenceData>();
		base.Start();
    }
	
	void Update () 
	{
		Attack(senceData.spine);
    }
	
	override public void Attack(Transform target)
	{
		// SetDamage is called on the Rocket type, so it is shared state; setting it here keeps it
		// at 2 for this gun's shots.
		Rocket.SetDamage(damage);
		base.Attack(target);

	}
	
	void OnEnable()
	{
		Rocket.SetDamage(damage);
	}
}
