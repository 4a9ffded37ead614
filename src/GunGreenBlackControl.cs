/*
 * Sets fireRate 0.2, impulse 20 and damage 1 and draws rockets from AKRocketPool, then passes the
 * scene's spine bone to the inherited Attack every frame. On enable its damage goes into Rocket's
 * static value, which all rockets share.
 */
using UnityEngine;

public class GunGreenBlackControl : GunControlBase {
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
	public Shader shader;
	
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
