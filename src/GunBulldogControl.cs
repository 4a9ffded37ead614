/*
 * Sets up a slow gun with fire rate 0.8 and damage 1, and aims base Attack at the scene's spine
 * every frame. Its damage is pushed into the static Rocket value on enable.
 */
using UnityEngine;

public class GunBulldogControl : GunControlBase 
{
	private PublicSenceData senceData;
	public Renderer render;
	
	void Awake () 
	{
		myTransform = transform;

		fireRate = 0.8f;
		timer = fireRate;
		
		implus = 30f;
		
		damage = 1;
		
		rocketPool = AKRocketPool.Instance();
    }
	
	// Use this for initialization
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
		base.Attack(target);
	}
	
	void OnEnable()
	{
		Rocket.SetDamage(damage);
	}
}
