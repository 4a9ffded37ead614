/*
 * Sets up a flame gun with fire rate 0.1 and damage 1, hides its firePar effect once base setup is
 * done, and aims base Attack at the scene's spine every frame.
 */
using UnityEngine;

public class GunFireControl : GunControlBase 
{
    private PublicSenceData senceData;
	
	public Transform firePar;
	
    void Awake () 
	{
		myTransform = transform;
		
		fireRate = 0.1f;
		timer = fireRate;
		
		implus = 20f;
		
		damage = 1;
		
		rocketPool = AKRocketPool.Instance();
    }
    
    void Start () 
	{
		senceData = Camera.main.GetComponent<PublicSenceData>();
		
		base.Start();
		
		NGUITools.SetActive(firePar.gameObject, false);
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
