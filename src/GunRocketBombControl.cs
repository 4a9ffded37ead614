/*
 * Sets fireRate 1, impulse 20 and damage 1 and draws rockets from FlyBombPool, then passes the
 * scene's spine bone to the inherited Attack every frame. On enable its damage goes into Rocket's
 * static value.
 */
using UnityEngine;

public class GunRocketBombControl : GunControlBase {
	private PublicSenceData senceData;
	private void Awake() {
		myTransform = transform;
		fireRate = 1f;
		timer = fireRate;
		implus = 20f;
		damage = 1;
		rocketPool=FlyBombPool.Instance();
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
