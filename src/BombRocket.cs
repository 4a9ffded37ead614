/*
 * Drives a pooled rocket from launch to impact. SetTarget aims and arms it, and Update moves it
 * toward the target. The first trigger contact with a "root" or "collision" collider plays sound
 * and explosion particles, throws the ragdoll with random and explosive forces, and applies damage
 * or FPS small-game rewards. It then shows UI feedback and blood, deactivates the rocket and
 * stores it in BombRocketPool. Update also returns the rocket to the pool once it is more than 5
 * units behind the scene root on z.
 */
using UnityEngine;

/// <summary>
/// 飞弹运动脚本。
/// </summary>
public class BombRocket : MonoBehaviour {

    private const float minDis = 0.1f;  //minDis为箭移动时的的最小判定距离

    private float environmentForce = 500f;  //决定与环境的碰撞幅度的值
	
    public float speed = 100f;        //箭的飞行速度
	
    private float seeDis = 0.7f;   

    private float count = 100f;     //飞弹命中敌人角色或者环境之后所停留的时间
		
    /// <summary>
    /// Layer mask 512 is 1 &lt;&lt; 9, which restricts the backward ray to layer 9.
    /// </summary>
    private int playerLayer = 512; //判断为角色碰撞的层级值

    private Transform m_transfrom; //迭代速度优化

    /// <summary>
    /// Set by SetTarget and cleared by OnDisable; in first-person mode a rocket that has not been
    /// fired ignores trigger contacts.
    /// </summary>
    private bool shot = false;   //判断箭是被射出的状态

    private float secSpeed = 20f;  //飞弹被射出之后的速度

    private PublicWeaponData weaponData;

    private PublicSenceData senceData;

    public float forceMul = 20f;  //决定对角色产生作用力的幅度

    private RaycastHit hit;

    private UIManageScene sceneUIManage;

    private float explosionForce = 3000f;

    private float radius = 10f;

    /// <summary>
    /// Bound for the random impulse in AddPlayerForce: x and y fall in [-10, 10] and z in [-10, 0].
    /// </summary>
    private float forceForRandom = 10f;

    public AudioClip clip;    //声音效果
	
    [HideInInspector]
    public Renderer render; //显示包围盒
	
    private Vector3 target;

    /// <summary>
    /// Starts false, so the rocket ignores trigger contacts until SetTarget arms it.
    /// </summary>
    private bool trigger = false;

    /// <summary>
    /// Starts true, but dir is zero until SetTarget runs, so FirstStageMove does not move the
    /// rocket before it is fired.
    /// </summary>
    private bool firstStageMove = true;

    private bool hasShot = false;

    private bool secondStageMove = false;

    private Transform parent;

    private Vector3 dir;

    private Vector3 effectPos;

    private Vector3 randomForce;

    private float damage = 0f;

    void Awake()
    {
        m_transfrom = this.transform;
        // References are resolved in Awake, so they exist before the first Update or trigger
        // event.
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        senceData = Camera.main.GetComponent<PublicSenceData>();
        sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
        
    }

    void Update()
    {
        if (firstStageMove)
        {
            FirstStageMove();
        }
        else if(secondStageMove)
        {
            SecondStageMove();
        }

        if (hasShot)
        {
            if (Vector3.Distance(m_transfrom.localPosition, Vector3.zero) > 0.5f)
            {
                m_transfrom.localPosition = Vector3.zero;
            }
        }
        
		// Each return to the pool wraps this transform in a new BombRocketPoolItem before storing
		// it.
		if (m_transfrom.position.z < senceData.root.position.z - 5)
        {
            m_transfrom.gameObject.SetActiveRecursively(false);
            BombRocketPool.Instance().Store(new BombRocketPoolItem(m_transfrom));
        }
    }

    void OnDisable()
    {
        shot = false;
        firstStageMove = false;
        secondStageMove = false;
    }

    public void SetTarget(Vector3 target,bool recycle = false)
    {
        shot = true;
        this.target = target;
        firstStageMove = true;
        dir = (target - this.transform.position).normalized;
        trigger = true;
        hasShot = false;
    }

    public void SetParent(Transform parent)
    {
        this.parent = parent;
        hasShot = false;
    }

    void OnTriggerEnter(Collider other)
    {
        // While the game is stopped, no hit is processed and trigger stays armed.
        if (ExecuteEnter.IsStopRun)
        {
            return;
        }

        if (WeaponVar.operateMode == WeaponOperateMode.First_Person && !shot)
        {
            return;
        }

        if (trigger)
        {
            if (other.CompareTag("root") || other.CompareTag("collision"))
            {
                hasShot = true;
                trigger = false;
                // Disarming first means a second contact in the same frame does nothing.
                firstStageMove = false;
                secondStageMove = true;

                SoundManage.Instance.PlaySingle(clip);

                /* 播放飞弹头的粒子效果 */
				if(GlobalInf.CurrentQuality >= Quality.Medium)
				{
			        weaponData.BombParticleInstance.transform.position = this.transform.position;
			        weaponData.BombParticleInstance.Play ();
				}

                //当命中目标角色而非死亡游戏模式的状态时
                if (!GameVar.UniqueSkillMode)
                {
                    DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0,null);
                    HelpStand.instance.StandHandle(1f);
                    senceData.gunShake.Play("GunScreenShake");
                }

                if(!CarBase.carhit)
                {
                    AddPlayerForce();
                    // Explosion of force 15000 centred 0.1 units above the root with radius 10.
                    // The flight direction is then added as a velocity change.
                    senceData.root.rigidbody.AddExplosionForce(15000f, senceData.root.position + Vector3.up * minDis, 10f);
                    senceData.root.rigidbody.AddForce(dir, ForceMode.VelocityChange);

                    senceData.gunShake.Play("GunScreenShake");
                }

                //当命中目标角色而非死亡游戏模式的状态时，飞弹造成一定的伤害
                if (!GameVar.UniqueSkillMode)            
                {
                    if (ExecuteEnter.inSGameFPS)
                    {
                        // In the FPS small game, each hit takes one life from the struck player's
                        // root object. At zero life, drops == 1 grants the configured prop; any
                        // other value grants 100 coins with a coin effect and calls AddGift(-1).
                        other.transform.root.GetComponent<SGamePlayer>().ChangePlayerLife(-1);
                        if (other.transform.root.GetComponent<SGamePlayer>().GetPlayerLife() == 0)
                        {
                            if (other.transform.root.GetComponent<SGamePlayer>().drops == 1)
                            {
                                sceneUIManage.SetDrops(other.transform.position);

                                int num1 = ReadConfigTable.GetRewardNum((int)SGameReward.GameMode.fps, 0);

                                PropVar.SetPropNum(num1, 1);
                                ThirdSGame.AddGift(num1);
                            }
                            else
                            {
                                int num2 = 100;
                                GameVar.SetSgameCoin(GameVar.GetSgameCoin() + num2);

                                GameObject uiCoinGem = GameObject.Find("UI Root/CoinGemsEffect");
                                Vector3 pos22 = Camera.main.WorldToScreenPoint(other.transform.position);
                                Vector3 pos22_2 = UICamera.currentCamera.ScreenToWorldPoint(pos22);
                                uiCoinGem.GetComponent<CoinGemsEffect>().GetCoinEffect(pos22_2,true);

                                ThirdSGame.AddGift(-1);
                            }
                        }
                    }
                    else
                    {
                        // Only this branch refreshes damage, so in the FPS small game the damage
                        // display shows the previous value, which is 0 until GetDamage has run.
                        GetDamage();
                        GameVar.ChangeLife(-damage);
                    }

                    if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Sniper_id)
                    {
                        // Stopping first restarts the shake animation from its beginning for the
                        // sniper.
                        senceData.gunShake.Stop();
                        senceData.gunShake.Play("GunScreenShake");
                    }
					
					if(GlobalInf.CurrentQuality >= Quality.Medium)
					{
                		sceneUIManage.ShowDamage(other.transform, (int)damage, false);
					}

                    if (!ExecuteEnter.inSGameFPS)
                    {
                       DispatchMessage.Instance().MessageDispatch(1,2,Message.LIFE_IS_CHANGE);
                    }
                }

                sceneUIManage.ShowComboCount(1);

                //对环境的碰撞检测，主要是对于一些可以运动的环境体
                if(other.CompareTag("environment"))
                {
                    other.rigidbody.AddForce(-this.transform.forward * environmentForce,ForceMode.Impulse);
                }
				
				if(GlobalInf.CurrentQuality >= Quality.Medium)
				{
	                GameObject bloodEffect = senceData.gushBloodEffects.GetBloodEffects();

	                //将血飞溅到命中角色身上击中的具体部位，这里设置为父类的局部坐标
	                if (parent != null)
	                {
	                    bloodEffect.transform.parent = parent;
	                    bloodEffect.transform.localPosition = effectPos;
	                }
	                else
	                {
	                    bloodEffect.transform.parent = senceData.root;
	                    bloodEffect.transform.localPosition = Vector3.zero;
	                }

	                bloodEffect.transform.LookAt(Camera.main.transform);
	                
	                ParticleSystem particleSys = senceData.gushBloodEffects.GetEffect(bloodEffect);
	                
	                particleSys.Play();
				}
				
                // Deactivating the rocket triggers OnDisable, which clears shot and the stage
                // flags set at the top of this hit.
                m_transfrom.gameObject.SetActiveRecursively(false);
                BombRocketPool.Instance().Store(new BombRocketPoolItem(m_transfrom));
            } 
        }
    }
   
    void FirstStageMove()  //箭命中敌人之前直线前进至敌人
    {
        // On low quality, speed is set to 10 for this instance and keeps that value afterwards.
        if (GlobalInf.CurrentQuality < Quality.Medium)
        {
            speed = 10f;
        }
        m_transfrom.Translate(dir * speed * Time.deltaTime,Space.World);
        
        if(Physics.Raycast(m_transfrom.position, -m_transfrom.forward, out hit,seeDis, playerLayer))
        {
            // Hit point stored in the struck transform's local space, used to place the blood
            // effect on that body part.
            effectPos = hit.transform.InverseTransformPoint(hit.point);
        } 
    }

    void SecondStageMove()  //箭穿透，插到场景点
    {
        if (GlobalInf.CurrentQuality < Quality.Medium)
        {
            speed = 10f;
        }
        dir = -m_transfrom.forward;
        m_transfrom.Translate(dir * Time.deltaTime * secSpeed,Space.World);

        // Stops the backward move within 0.1 units of the root's z.
        if (Mathf.Abs(m_transfrom.position.z - senceData.root.position.z) < minDis)
        {
            secondStageMove = false;
        }
    }

    void AddForce()
    {
        if (weaponData.selectWeapon != PublicWeaponData.WeaponID.Slingshot_ID)
        {
            senceData.root.rigidbody.AddForce(-m_transfrom.forward * forceMul, ForceMode.VelocityChange);          
        }
        else
        {
            senceData.root.rigidbody.AddForce(m_transfrom.forward * forceMul, ForceMode.VelocityChange);
        }
    }

    void AddPlayerForce()
    {
        // One random impulse is applied to the root and four limb bodies together, so the whole
        // ragdoll is knocked the same way.
        randomForce = new Vector3(Random.Range(-forceForRandom, forceForRandom), Random.Range(-forceForRandom, forceForRandom), Random.Range(-forceForRandom, 0f));

        senceData.root.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.l_thigh.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.r_thigh.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.l_hand.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.r_foot.rigidbody.AddForce(randomForce, ForceMode.Impulse);
    }

    /// <summary>
    /// Looks up the damage for the currently selected weapon.
    /// </summary>
    void GetDamage()
    {
        damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
    }
}
