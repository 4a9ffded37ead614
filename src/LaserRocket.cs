/*
 * Drives a pooled laser projectile toward a target, applies hit effects when its trigger touches
 * the character's body, then returns itself to LaserRocketPool. SetTarget starts the first stage,
 * which flies along a fixed direction and records where the character's surface lies behind the
 * projectile. A body hit switches to a second stage that moves back along -forward until the
 * projectile is level with the root in z. A hit applies impulses, screen shake, damage or
 * mode-specific rewards, a combo count and a blood effect.
 */
using UnityEngine;

public class LaserRocket : MonoBehaviour {

	private const float minDis = 0.1f;
	public float speed = 20f;
	float seeDis = 0.7f;

	/// <summary>
	/// Layer mask for the backward raycast in FirstStageMove.
	/// </summary>
	int playerLayer = 512;

	private Transform m_transfrom;
	private Vector3 target;
	private bool shot = false;
	private PublicWeaponData weaponData;

	private PublicSenceData senceData;

	float environmentForce = 500f;

	private RaycastHit hit;

	float secSpeed = 10f;

	//枪
	public float forceMul = 20f;
	float explosionForce = 3000f;
	float radius = 10f;


	float forceForRandom = 10f;

	private UIManageScene sceneUIManage;

	GameObject bloodEffects;

	float count = 100f;
	bool first = true;
	bool firstStageMove = true;

	private Vector3 hitPos;
	/// <summary>
	/// Cleared on the first body hit, so one launch applies its effects only once.
	/// </summary>
	bool trigger = false;

	//据说飞镖命中装置时会有延迟，标志当消息触发时，触发器已经被关闭
	bool hasShot;

	void Awake () {
		m_transfrom = transform;
		// Weapon and scene data are read from the main camera, so that camera must carry both
		// components.
		weaponData = Camera.main.GetComponent<PublicWeaponData>();
		senceData = Camera.main.GetComponent<PublicSenceData>();
		sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
	}



	bool secondStageMove = false;
	Transform parent;
	Vector3 dir;

	Vector3 effectPos;


	float damage;
	void Update () {
		if (firstStageMove)
		{
			FirstStageMove();
		}
		else if( secondStageMove)
		{
			SecondStageMove();
		}

		//不知道为什么，飞镖击中已经销毁的装置时，会往屏幕中心移动
		if (hasShot && Vector3.Distance(m_transfrom.localPosition, Vector3.zero) > 0.5f)
		{
			// After a hit, the projectile is pinned to its parent's origin whenever it drifts more
			// than 0.5 away from it.
			m_transfrom.localPosition = Vector3.zero;
		}


		//移动结束，回收
		if( m_transfrom.position.z < senceData.root.position.z - 5)
		{
			// Once the projectile is 5 units behind the root in z, it is hidden and handed back to
			// the pool.
			m_transfrom.gameObject.SetActiveRecursively( false);
			LaserRocketPool.Instance().Store( new LaserRocketItem( m_transfrom));
		}
	}

	private void OnDisable()
	{
		// Pooling deactivates the object, so this resets movement; nothing moves again until
		// SetTarget sets firstStageMove.
		shot = false;
		first = true;
		firstStageMove = false;
		secondStageMove = false;
	}

	public void SetTarget(Vector3 target, bool recycle = false)
	{
		shot = true;
		this.target = target;
		firstStageMove = true;
		// dir is fixed at launch from the current position, so the flight is a straight line.
		dir = (target - transform.position).normalized;
		trigger = true;
		hasShot = false;
	}
	public void SetParent( Transform parent)
	{
		// The blood effect is placed relative to this parent; with no parent it goes to the root's
		// origin.
		this.parent = parent;
		hasShot = false;
	}

	void OnTriggerEnter(Collider other)
	{
		//暂停状态，屏蔽飞镖碰撞
		if (ExecuteEnter.IsStopRun)
		{
			return;
		}

		// In first-person mode, a projectile that has not been launched ignores contacts.
		if (WeaponVar.operateMode == WeaponOperateMode.First_Person && !shot)
		{
			return;
		}
		if (!trigger)
		{
			return;
		}

		if (other.CompareTag("root") || other.CompareTag("collision"))    //碰撞上骨骼
		{
			// The hit flags flip first, so any later trigger contact is ignored.
			hasShot = true;
			trigger = false;
			firstStageMove = false;
			secondStageMove = true;


            if (!GameVar.UniqueSkillMode)
            {
                DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0, null);
                HelpStand.instance.StandHandle(1);

                //摄像机震动
                senceData.gunShake.Play("GunScreenShake");
            }

            // Body impulses and a second shake are skipped while CarBase.carhit is set.
            if (!CarBase.carhit)
            {

                AddPlayerForce();

                //摄像机震动
                senceData.gunShake.Play("GunScreenShake");
            }

            if (!GameVar.UniqueSkillMode)
            {

                // Normal mode subtracts the selected weapon's damage from GameVar life. SGame mode
                // takes one life from the hit SGamePlayer and, at zero, either drops a reward box
                // or grants 100 coins with a coin effect.
                if (!ExecuteEnter.inSGameFPS)
                {
                    GetDamage();
                    GameVar.ChangeLife(-damage);
                }
                else
                {
                    other.transform.root.GetComponent<SGamePlayer>().ChangePlayerLife(-1);

                    if (other.transform.root.GetComponent<SGamePlayer>().GetPlayerLife() == 0)
                    {
                        if (other.transform.root.GetComponent<SGamePlayer>().drops == 1)  //概率掉落宝箱
                        {
                            sceneUIManage.SetDrops(other.transform.position);
                            int i = ReadConfigTable.GetRewardNum(3, 0);
                            PropVar.SetPropNum(i, 1);
                            ThirdSGame.AddGift(i);
                        }
                        else
                        {
                            int k = 100;
                            GameVar.SetSgameCoin(GameVar.GetSgameCoin() + k);
                            GameObject coinEffect = GameObject.Find("UI Root/CoinGemsEffect");
                            // The hit point goes from world to screen through the main camera and
                            // back to world through the UI camera, so the coin effect appears over
                            // the hit.
                            Vector3 secondPos = Camera.main.WorldToScreenPoint(other.transform.position);
                            Vector3 tresPos = UICamera.currentCamera.ScreenToWorldPoint(secondPos);
                            coinEffect.GetComponent<CoinGemsEffect>().GetCoinEffect(tresPos, true);
                            ThirdSGame.AddGift(-1);
                        }
                    }
                }

                if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Sniper_id)
                {
                    //摄像机震动
                    senceData.gunShake.Stop();
                    senceData.gunShake.Play("GunScreenShake");
                }



                if (GlobalInf.CurrentQuality >= Quality.Medium)
                {
                    sceneUIManage.ShowDamage(other.transform, (int)damage);
                }
                //碰压血量改变时广播消息
                if (!ExecuteEnter.inSGameFPS)
                {
                    DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0f, null);
                }
            }
			sceneUIManage.ShowComboCount(1);

			if (other.CompareTag("environment"))
			{
				other.rigidbody.AddForce(-transform.forward * environmentForce, ForceMode.Impulse);
			}
			//播放特效


			if (GlobalInf.CurrentQuality >= Quality.Medium)
			{
				GameObject bloodEffects = senceData.gushBloodEffects.GetBloodEffects();
				if (parent != null)
				{
					bloodEffects.transform.parent = parent;
					// effectPos comes from the last backward raycast and is in the hit transform's
					// local space.
					bloodEffects.transform.localPosition = effectPos;
				}
				else
				{
					bloodEffects.transform.parent = senceData.root;
					bloodEffects.transform.localPosition = Vector3.zero;
				}

				bloodEffects.transform.LookAt(Camera.main.transform);
				ParticleSystem effect = senceData.gushBloodEffects.GetEffect(bloodEffects);
				effect.Play();
			}
			m_transfrom.gameObject.SetActiveRecursively( false);
			LaserRocketPool.Instance().Store( new LaserRocketItem( m_transfrom));

		}
	}

	void FirstStageMove()
	{
		m_transfrom.Translate (dir * speed * Time.deltaTime, Space.World);
		// Casts backward up to 0.7 units and stores the hit point in the hit object's local space,
		// so it stays valid as that object moves.
		if (Physics.Raycast(m_transfrom.position, -m_transfrom.forward, out hit, seeDis, playerLayer))
		{
			effectPos = hit.transform.InverseTransformPoint(hit.point);
		}
	}

	void SecondStageMove()
	{
		dir = -m_transfrom.forward;
		m_transfrom.Translate ( dir * Time.deltaTime * secSpeed, Space.World);
		// The second stage stops once the projectile is within 0.1 of the root in z.
		if(  Mathf.Abs( m_transfrom.position.z - senceData.root.position.z) < minDis)
		{
			secondStageMove = false;
		}
	}

	void AddForce(){
		// The slingshot pushes the root along forward; every other weapon pushes along -forward.
		if( weaponData.selectWeapon != PublicWeaponData.WeaponID.Slingshot_ID)
		{
			senceData.root.rigidbody.AddForce( -m_transfrom.forward * forceMul, ForceMode.VelocityChange);
		}
		else{
			senceData.root.rigidbody.AddForce( m_transfrom.forward * forceMul, ForceMode.VelocityChange);
		}
	}

	//模拟撞击人体（除角色脚部力）
	Vector3 randomForce;
	void AddPlayerForce(){
		// x and y range from -10 to 10 and z from -10 to 0, so the push never has a positive z.
		// The same impulse goes to the root, both thighs, the left hand and the right foot.
		randomForce = new Vector3(Random.Range(-forceForRandom, forceForRandom), 
		                          Random.Range(-forceForRandom, forceForRandom), 
		                          Random.Range( -forceForRandom, 0));

		
		
		senceData.root.rigidbody.AddForce (randomForce, ForceMode.Impulse);
		senceData.l_thigh.rigidbody.AddForce (randomForce, ForceMode.Impulse);
		senceData.r_thigh.rigidbody.AddForce (randomForce, ForceMode.Impulse);
		
		senceData.l_hand.rigidbody.AddForce (randomForce, ForceMode.Impulse);
		
		senceData.r_foot.rigidbody.AddForce(randomForce,ForceMode.Impulse);
	}


	//获取武器伤害及加成
	void GetDamage()
	{
		 // Reads the selected weapon's damage into the field that GameVar.ChangeLife and
		 // ShowDamage use.
		 damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
	}


}
