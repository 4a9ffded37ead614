/*
 * Sets fireRate 0.2, impulse 20 and damage 1 with AKRocketPool rockets, and passes the spine bone
 * to the inherited Attack every frame. Start looks up the scene data only when the field is still
 * unset.
 */
using UnityEngine;

public class GunGreenControl : GunControlBase {
	private PublicSenceData senceData;
	private void Awake() {
		myTransform = transform;
		fireRate = 0.2f;
		timer = fireRate;
		implus = 20f;
		damage = 1;
		rocketPool=AKRocketPool.Instance();
	}

	public Renderer render;
	
	private void Start() {
		if(senceData==null)
		{
			senceData=Camera.main.GetComponent<PublicSenceData>();
		}
		base.Start();
	}
	
	private void Update() {
		Attack(senceData.spine);
	}
	
	public override void Attack(Transform target) {
		base.Attack(target);
	}
	
	
	private void OnEnable() {
		Rocket.SetDamage(damage);
	}
}
