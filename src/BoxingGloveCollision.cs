/*
 * Reacts when the glove hits a non-kinematic rigidbody tagged PlayerExtra, collision or root. It
 * plays a sound, sends Stand_To_InAttack, pushes the root along the glove's forward with z
 * flipped, shakes the gun and adds a random impulse to five body parts. It also shows one damage
 * number and a combo of one. Update advances the throttle timer once the first such contact has
 * started it.
 */
using UnityEngine;

/// <summary>
/// 拳王碰撞检测脚本
/// </summary>
public class BoxingGloveCollision : MonoBehaviour {
	
	/// <summary>
	/// 获取场景数据
	/// </summary>
	PublicSenceData senceData;
	
	public Animation boxingAni;
	
	private Transform myTrans;
	
	Vector3 randomForce;
	private float forceForRandom = 10f;
	
	private float environmentForce = 100f;
	/// <summary>
	/// The push scale is environmentForce / count * forceMul = 100 / 100 * 1 = 1, so the offset has
	/// the length of the glove's unit forward vector.
	/// </summary>
	private float count = 100;

	private float forceMul = 1;	
	

	private UIManageScene sceneUIManage;
	
	private int boxingGloveDamage = 1;
	
	public AudioClip clip;

	void Awake(){
		myTrans = transform;
	}
	
	void Start () {
		senceData = Camera.main.GetComponent<PublicSenceData>();
		sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
	}
	
	bool startTime = false;
	/// <summary>
	/// The timer starts at 1, above duration 0.5, so the first contact passes. Any non-kinematic
	/// contact, tagged or not, resets the timer to 0, and contacts in the next 0.5 seconds are
	/// ignored.
	/// </summary>
	float timer = 1;
	float duration = 0.5f;
	
	void Update () {
		if(startTime){
			timer += Time.deltaTime;
		}
	}
	
	
	private void OnCollisionEnter(Collision collision){
		if(collision.rigidbody)
			if(!collision.rigidbody.isKinematic){
				startTime = true;
				if(timer < duration)
					return ;
				timer = 0;
				
				if(collision.transform.CompareTag("PlayerExtra")
							 ||
							collision.transform.CompareTag("collision")
							 ||
							 collision.transform.CompareTag("root")){
					
					SoundManage.Instance.PlayOneShot(clip);
					
					DispatchMessage.Instance().MessageDispatch(1 , 0 , Message.Stand_To_InAttack , 0 , null);
					
					Vector3 offset = myTrans.forward * environmentForce / count * forceMul;
					offset.z *= -1f;
					senceData.root.rigidbody.AddForce(offset , ForceMode.Impulse);
					senceData.gunShake.Play("GunShake");
					
					AddPlayerForce();
					
					sceneUIManage.ShowDamage(collision.transform , boxingGloveDamage , false);
					sceneUIManage.ShowComboCount(1);	
					
				}
			}
	}
	
	
	void AddPlayerForce(){
		// z is drawn only from -10 to 0, so the impulse never has a positive z component; the same
		// vector is applied to all five bodies.
		randomForce = new Vector3(Random.Range(-forceForRandom , forceForRandom) , Random.Range(-forceForRandom , forceForRandom) , Random.Range(-forceForRandom , 0f));
		senceData.root.rigidbody.AddForce(randomForce , ForceMode.Impulse);
		senceData.l_thigh.rigidbody.AddForce(randomForce , ForceMode.Impulse);
		senceData.r_thigh.rigidbody.AddForce(randomForce , ForceMode.Impulse);
		senceData.l_hand.rigidbody.AddForce(randomForce , ForceMode.Impulse);
		senceData.r_foot.rigidbody.AddForce(randomForce , ForceMode.Impulse);
	}
}
