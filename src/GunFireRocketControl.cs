/*
 * Sets fireRate 2, impulse 30 and damage 1 and draws rockets from BombRocketPool, then passes the
 * scene's spine bone to the inherited Attack every frame. On enable its damage goes into Rocket's
 * static value.
 */
using UnityEngine;

public class GunFireRocketControl : GunControlBase {
	private PublicSenceData senceData;
	private void Awake() {
		myTransform = transform;
		fireRate = 2f;
		timer = fireRate;
		implus = 30f;
		damage = 1;
		rocketPool=BombRocketPool.Instance();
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
		base.Attack(target);
	}
	
	
	private void OnEnable() {
		Rocket.SetDamage(damage);
	}
}
