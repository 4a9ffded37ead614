/*
 * Each frame turns the glove toward the scene root and runs its punch animation from the left
 * mouse button. A press starts the animation, and holding replays it whenever it stops. After
 * release, once "BoxingGloveAni" passes 90%, the glove is recycled, TO_NULL_WEAPON is sent and the
 * stand handler is called.
 */
using UnityEngine;

/// <summary>
/// 拳王脚本
/// </summary>
public class BoxingGlove : MonoBehaviour {
	
	
	Transform myTrans;
	/// <summary>
	/// 获得场景数据
	/// </summary>
	PublicSenceData senceData;
	public Animation gloveAni;
	PublicWeaponData weaponData;

	void Awake ()
	{
		myTrans = transform;
	}

	// Use this for initialization
	void Start () {
	 	senceData = Camera.main.GetComponent<PublicSenceData>();
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
	}
	
	
	void Update () {
		Attack();
	}
	
	private void Attack(){
		myTrans.LookAt(senceData.root.position);
		if(Input.GetMouseButtonDown(0)){
			if(gloveAni.isPlaying)  return ;
			gloveAni.Play();
		}
		else if(Input.GetMouseButton(0)){
			if(!gloveAni.isPlaying)
				gloveAni.Play();
		}
		else{
			if(gloveAni["BoxingGloveAni"].normalizedTime >= 0.9f){
				weaponData.RecycleWeapon(myTrans);
				DispatchMessage.Instance().MessageDispatch(1, 1, Message.TO_NULL_WEAPON, default(double), null);
				HelpStand.instance.StandHandle(1f);
			}
		}
	}
}
