using UnityEngine;

/// <summary>
/// A slow gun with fireRate 1, impulse 40 and damage 1. It starts aimed at spine2 and, every two
/// seconds of its timer, switches to a random bone from the scene data. Each frame it passes the
/// current target to the inherited Attack.
/// </summary>
public class VintageGunsControl : GunControlBase {
	private const float changeTime = 2f;
	private Transform target;
	private void Awake() {
		myTransform = transform;
		fireRate = 1f;
		timer = fireRate;
		implus = 40f;
		damage = 1;
	}

	private PublicSenceData senceData;
	public Renderer render;
	
	private void Start() {
		rocketPool=AKRocketPool.Instance();
		senceData=Camera.main.GetComponent<PublicSenceData>();
		target=senceData.spine2;
		base.Start();
	}
	
	private void Update() {
		// The inherited timer doubles as the retarget clock. Once it reaches changeTime (2) a
		// random bone is chosen and the timer resets to 0.
		timer += Time.deltaTime;
		
		if(timer>=changeTime)
		{
			target=senceData.GetRandomBone();
			timer=0f;
		}
		Attack(target);
	}
	public override void Attack(Transform target) {
		base.Attack(target);
	}
	
	
	private void OnEnable() {
		Rocket.SetDamage(damage);
		// OnEnable can run before Start, so the scene data is fetched here when it is still unset.
		if(senceData==null)
		{
			senceData=Camera.main.GetComponent<PublicSenceData>();
		}
	}


}
