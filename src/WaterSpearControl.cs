/*
 * Controls a water spear throw. Holding the left button plays a wind-up animation, and releasing
 * before 80% plays it backwards. Releasing at 80% or later raycasts into layer 13 from the UI shot
 * star and starts Move toward the hit point. Move arcs the spear in two timed stages, then flies
 * it straight on. The first root or collision trigger stops the flight, parents the spear to the
 * hit object and applies damage, effects and a delayed force. OnDisable restores the flags so the
 * spear can be thrown again.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 水晶矛控制脚本
/// </summary>
public class WaterSpearControl : BowTypeBaseControl {
	
	public Animation myAnimation;
	
	public Transform waterSpear;
	private float normalTime ;
	
	private Transform myTransform;
	private Vector3 localAngle = new Vector3(0 , 0 , -90f);
	private Quaternion oldAngle;
	
	/// <summary>
	/// This is the release threshold in normalized animation time; a peak below 0.8 rewinds the
	/// wind-up instead of throwing.
	/// </summary>
	const float normalTimeFlag = 0.8f;
	
	private PublicSenceData senceData;
	
	private Quaternion myAngle ;
	private Quaternion spearPosRotation;
	
	private bool firstStageMove = true;
	
	private bool isShot = false;
	
	private float forceMul = 40f;
	
	
	private UIManageScene uiManage;
	
	RaycastHit hit ;
	
	public AudioClip clip;
	public AudioClip throwClip;
	float forceDelayTime = 0.05f;
	
	float damage;
	PublicWeaponData weaponData;
	
	//投技时候的水晶矛的渲染器
	public Renderer render;
	
	void Awake(){
		myTransform = transform;
	}
	
	void Start () {
		oldAngle = waterSpear.rotation;
		senceData = Camera.main.GetComponent<PublicSenceData>();
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		
		myAngle = Camera.main.transform.FindChild("WaterSpearPos").rotation;
		
		uiManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
		
	}
	
	bool first = true;
	void Update () {
		if(DetectUIState.inUIState) return ;
		
		if(isShot) return ;
		
		
	
		if(Input.GetMouseButtonDown(0)){
			normalTime = 0f;
			myAnimation["WaterSpearAni"].speed = 1f;
			myAnimation.Play("WaterSpearAni");
		}
		else if(Input.GetMouseButton(0)){
			// Keeps the furthest normalized time reached while the button is held, so the release
			// check uses the peak of the wind-up.
			if(normalTime < myAnimation["WaterSpearAni"].normalizedTime)
				normalTime= myAnimation["WaterSpearAni"].normalizedTime ;
		}
		else if(Input.GetMouseButtonUp(0)){
			if(normalTime < normalTimeFlag){
				myAnimation["WaterSpearAni"].speed = -1f;
				myAnimation.Play("WaterSpearAni");
			}
			else{
				
				// The mask selects layer 13 only. If nothing is hit within 100 units, the release
				// does nothing and the spear can be wound up again.
				int layer = 1 << 13;
				if(!Physics.Raycast(Camera.main.ScreenPointToRay(uiManage.ShotStarScreenPos) , out hit , 100f , layer))
					return ;
				
				senceData.guideMagScp.SetGuide(WeaponOperateMode.Commond , weaponData.selectWeapon );
				senceData.guideMagScp.SetGuide( WeaponOperateMode.First_Person , weaponData.selectWeapon );
				StartCoroutine(Move(hit.point));
				SoundManage.Instance.PlayOneShot(throwClip);
				// One second after the throw, isShot becomes true; from then on Update ignores
				// input and Shot returns true.
				Invoke("SetShot" , 1f);
			}
		}
	}
	
	Transform hitTrans;
	bool secondStageMove;
	bool thirdStageMove;
	private IEnumerator Move(Vector3 target){
		Vector3 pos = Vector3.zero;
		float firstStageTime = Time.time;
		Vector3 originalPos = myTransform.position;
		Quaternion originalAngle = myTransform.rotation;
		Quaternion targetAngle = myTransform.rotation;
		while(firstStageMove || secondStageMove){
			
			// t runs at three times real time. Stage one covers t from 0 to 1, stage two from 1 to
			// 2, and the position lerps by t/2, so it reaches the target at t = 2 (two thirds of a
			// second).
			float t = (Time.time - firstStageTime) * 3f;
			
			pos = Vector3.Lerp(originalPos , target , t / 2f);
		
			if(firstStageMove) {
				// The height is a sine arc above target.y: 0 at t = 0, 1 at t = 1 and 0 again at t
				// = 2, so the peak is one unit above the target.
				pos.y = Mathf.Sin(t * Mathf.PI / 2f) + target.y;
				
				myTransform.rotation = Quaternion.Slerp(originalAngle , myAngle , t);
			}
			
			if(secondStageMove) {
			 	myTransform.rotation = Quaternion.Slerp(myAngle , targetAngle , t - 1f);
			}
			
			// On the first frame past t = 1, the look-at-target rotation is captured and the
			// current rotation restored. Stage two can then slerp from myAngle to that rotation
			// over t from 1 to 2.
			if(t > 1f && !secondStageMove){
				originalAngle = myTransform.rotation ;
				myTransform.LookAt(target);
				targetAngle = myTransform.rotation ;
				myTransform.rotation = originalAngle ;
				secondStageMove = true ;
			}
			
			
			
			myTransform.position = pos ;
			if(t > 2f){
				firstStageMove = false;
				secondStageMove = false;
				thirdStageMove = true;
			}
			yield return null;
		}
		while(thirdStageMove){
			// Stage three moves 8 units per second along the spear's forward until it is more than
			// 5 units below the root in z and deactivated, or until a trigger clears the flag.
			myTransform.Translate(myTransform.forward * Time.deltaTime * 8f , Space.World);
			if(myTransform.position.z - senceData.root.position.z < -5){
				NGUITools.SetActive(myTransform.gameObject , false);
			}
			yield return null;
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("root") || other.CompareTag("collision")){
			// first lets only one hit count per throw; clearing all three stage flags ends both
			// loops in Move.
			if(!first) return ;
			first = false ;
			firstStageMove = false;
			secondStageMove = false ;
			
			thirdStageMove = false;
			
			
			DispatchMessage.Instance().MessageDispatch(1 , 0 , Message.Stand_To_InAttack , 0 , null); 
			myTransform.parent = other.transform;
			
			Invoke("AddForce" , forceDelayTime);
			senceData.gunShake.Play("GunScreenShake");
			hitTrans = other.transform;
			HelpStand.instance.StandHandle(1f);
			
			SoundManage.Instance.PlayOneShot(clip);
			
			
			GetDamage();
			GameVar.ChangeLife(-damage);
			
			// The damage number and jam particle effect appear only at quality 200 or above, the
			// same threshold BowTypePool uses.
			if((int)GlobalInf.CurrentQuality >= 200){
				uiManage.ShowDamage(other.transform , (int)damage , true);

				
				GameObject jamEffCache= senceData.GetJamEff();
				jamEffCache.transform.parent = other.transform;
				jamEffCache.transform.localPosition = Vector3.zero;
				jamEffCache.transform.LookAt(Camera.main.transform);
				jamEffCache.GetComponent<ParticleSystem>().Play(true);
			}
			
			DispatchMessage.Instance().MessageDispatch(1 , 2 , Message.LIFE_IS_CHANGE , 0 , null); 

		}	
	}
	
	

	
	private void SetShot(){
		isShot = true;
	}
	
	private void AddForce(){
		if(hitTrans.rigidbody != null && !hitTrans.rigidbody.isKinematic)
			hitTrans.rigidbody.AddForce(myTransform.forward * forceMul , ForceMode.VelocityChange);
		senceData.root.rigidbody.AddForce(myTransform.forward * forceMul , ForceMode.VelocityChange);
		senceData.head.rigidbody.AddForce(myTransform.forward * forceMul , ForceMode.VelocityChange);
	}
	
	
	/// <summary>
	/// 是否发射
	/// </summary>
	/// <returns><c>true</c> if this instance is shot; otherwise, <c>false</c>.</returns>
	public override bool Shot ()
	{
		return isShot;
	}

	void OnDisable ()
	{
		// These are the starting flag values, so the spear can be wound up and thrown again after
		// being reactivated.
		firstStageMove = true;
		secondStageMove = false;
		thirdStageMove = false;
		isShot = false;
		first = true;
	}
	private void GetDamage()
	{
		damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
	}
}
