/*
 * Sets fireRate 0.2, impulse 20 and damage 2 and uses LaserRocketPool rockets, aiming at the spine
 * every frame. Attack sets damage again before each call because Rocket's static damage is shared
 * and can be overwritten elsewhere.
 */
using UnityEngine;

public class GunLaserControl : GunControlBase {
	private PublicSenceData senceData;
	private void Awake() {
		myTransform = transform;
		fireRate = 0.2f;
		timer = fireRate;
		implus = 20f;
		damage = 2;
		rocketPool=LaserRocketPool.Instance();
	}

	public Renderer render;
	
	private void Start() {
		senceData=Camera.main.GetComponent<PublicSenceData>();
		base.Start();
	}
	
	private void Update() {
		Attack(senceData.spine);
	}
	
	public override void Attack(Transform target) {
		Rocket.SetDamage(damage);
		base.Attack(target);
	}
	
	
	private void OnEnable() {
		Rocket.SetDamage(damage);
	}
}
