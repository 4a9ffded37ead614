/*
 * Drives one pooled flying bomb from launch to impact. SetTarget arms it with a unit direction
 * toward the target, and Update moves it along that direction. The first trigger contact with a
 * collider tagged root or collision applies ragdoll forces, screen shake and sound, then either
 * life damage or, in the FPS small game, a hit on the SGamePlayer with its reward. Particle and
 * popup effects need medium quality or above. On impact, or once it is more than 5 units behind
 * the root in z, the bomb deactivates itself and returns to FlyBombPool.
 */
using UnityEngine;

public class FlyBomb: MonoBehaviour
{
    /// <summary>
    /// Height above the root used as the explosion origin, and the z distance at which the second
    /// stage stops.
    /// </summary>
    const float minDis = 0.1f;
    /// <summary>
    /// Impulse applied to environment-tagged colliders along the bomb's backward axis.
    /// </summary>
    const float environmentForce  = 5000.0f;
    Transform m_transfrom;
    Vector3 target;
    bool shot = false;

    public float speed = 20.0f;
    bool firstStageMove = true;
    /// <summary>
    /// Length of the backward ray in FirstStageMove that records where the bomb is about to strike.
    /// </summary>
    float seeDis = 0.7f;

    PublicWeaponData weaponData;
    PublicSenceData senceData;

    /// <summary>
    /// Layer mask for layer 9 only.
    /// </summary>
    int playerLayer = 1 << 9;
    RaycastHit hit;

    UIManageScene sceneUIManage;
    public AudioClip clip;
    public Renderer render;

    /// <summary>
    /// SetTarget arms trigger and the first hit clears it, so one shot deals damage once even if it
    /// touches several colliders before it is disabled.
    /// </summary>
    bool trigger;//触发器
    bool hasShot;//是否射击

    bool secondStageMove;//是否进入第二阶段
    float secSpeed = 10.0f;
    float count = 100;

    public float forceMul = 20.0f;
    float explosionForce = 3000.0f;
    float radius = 10.0f;

    Transform parent;

    Vector3 dir;
    Vector3 effectPos;

    Vector3 randomForce;
    /// <summary>
    /// Bound for each component of the random impulse in AddPlayerForce.
    /// </summary>
    float forceForRandom = 10.0f;
    float damage; 

    /// <summary>
    /// Caches components; expects the main camera to carry PublicWeaponData and PublicSenceData,
    /// and an object named UI Root with UIManageScene to exist.
    /// </summary>
    void Awake()
    {
        m_transfrom = this.transform;

        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        senceData = Camera.main.GetComponent<PublicSenceData>();

        sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
    }

	// Update is called once per frame
	void Update () 
    {
        // Only one stage moves per frame, and the first stage takes priority.
        if (firstStageMove)
        {
            FirstStageMove();
        }
        else if (secondStageMove)
        {
            SecondStageMove();
        }

        // After a hit, the local position snaps back to the parent's origin whenever it drifts
        // more than 0.5 units away.
        if (hasShot && Vector3.Distance(m_transfrom.localPosition, Vector3.zero) > 0.5f)
        {
            m_transfrom.localPosition = Vector3.zero;
        }

        // Recycled once it is more than 5 units behind the root along z: with the root at z 2,
        // this happens below z -3.
        if (m_transfrom.position.z < (senceData.root.position.z - 5))
        {
            gameObject.SetActiveRecursively(false);
            FlyBombPool.Instance().Store(new FlyBombItem(m_transfrom));
        }
	}

    /// <summary>
    /// Clearing the stage flags stops all movement until SetTarget arms the bomb again.
    /// </summary>
    void OnDisable()
    {
        shot = false;
        firstStageMove = false;
        secondStageMove = false;
    }

    /// <summary>
    /// Call after the bomb is placed, because the direction is fixed from the current position: a
    /// target at (0,0,10) seen from (0,0,0) gives dir (0,0,1) for the whole flight.
    /// </summary>
    public void SetTarget( Vector3 target,bool recycle = false)
    {
        shot = true;
        this.target = target;
        firstStageMove = true;

        dir = (target - transform.position).normalized;
        trigger = true;
        hasShot = false;
    }

    /// <summary>
    /// On impact the blood effect is attached to this parent, or to the root when it is null.
    /// </summary>
    public void SetParent(Transform parent)
    {
        this.parent = parent;
        hasShot = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (ExecuteEnter.IsStopRun)
            return;

        // In first-person mode a bomb that has not been launched through SetTarget ignores
        // contacts.
        if (WeaponVar.operateMode == WeaponOperateMode.First_Person && !shot)
            return;

        if (!trigger)
            return;

        if (other.CompareTag("root") || other.CompareTag("collision"))
        {
            hasShot = true;
            trigger = false;


            firstStageMove = false;
            secondStageMove = true;

            SoundManage.Instance.PlaySingle(clip);

            if (GlobalInf.CurrentQuality >= Quality.Medium)
            {
                weaponData.BombParticleInstance.transform.position = transform.position;
                weaponData.BombParticleInstance.Play(true);
            }

            // Stagger, HelpStand and screen shake are skipped while UniqueSkillMode is active.
            if (!GameVar.UniqueSkillMode)
            {
                DispatchMessage.Instance().MessageDispatch(1, (int)EntityName.m_boss, Message.Stand_To_InAttack, 0.0, null);
                HelpStand.instance.StandHandle(1.0f,null);

                senceData.gunShake.Play("GunScreenShake");
            }


            // Ragdoll forces are skipped while CarBase.carhit is set. Otherwise the root gets a
            // random impulse on five bodies, an explosion of 15000 at 0.1 units above the root
            // with radius 10, and a velocity change of 1 along the flight direction, because dir
            // is a unit vector.
            if (!CarBase.carhit)
            {
                AddPlayerForce();
                senceData.root.rigidbody.AddExplosionForce(15000.0f, senceData.root.position + Vector3.up * minDis, radius);
                senceData.root.rigidbody.AddForce(dir, ForceMode.VelocityChange);

                senceData.gunShake.Play("GunScreenShake");
            }

            if (!GameVar.UniqueSkillMode)
            {
                // Outside the FPS small game, life drops by the selected weapon's damage and the
                // UI manager is told the life changed. Inside it, the struck SGamePlayer loses one
                // life; at zero it drops a gift when drops is 1, or else adds 100 small game
                // coins.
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
                        if (other.transform.root.GetComponent<SGamePlayer>().drops == 1)
                        {
                            sceneUIManage.SetDrops(other.transform.position);
                            int giftId = ReadConfigTable.GetRewardNum(3, 0);
                            PropVar.SetPropNum(giftId, 1);//小游戏掉落奖励
                            ThirdSGame.AddGift(giftId);
                        }
                        else
                        {
                            int coin = 100;
                            GameVar.SetSgameCoin(GameVar.GetSgameCoin() + coin);
                            GameObject coinGem = GameObject.Find("UI Root/CoinGemsEffect");
                            // The coin effect position is converted from world to screen space
                            // with the main camera, then into the NGUI camera's world space.
                            Vector3 efPos = Camera.main.WorldToScreenPoint(other.transform.position);
                            Vector3 uiEfPos = UICamera.currentCamera.ScreenToWorldPoint(efPos);
                            coinGem.GetComponent<CoinGemsEffect>().GetCoinEffect(uiEfPos, true);
                            ThirdSGame.AddGift(-1);
                        }
                    }
                }
                if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Sniper_id)
                {
                    senceData.gunShake.Stop();
                    senceData.gunShake.Play("GunScreenShake");
                }

                if (GlobalInf.CurrentQuality >= Quality.Medium)
                {
                    sceneUIManage.ShowDamage(other.transform, (int)damage, false);
                }

                if (!ExecuteEnter.inSGameFPS)
                {
                    DispatchMessage.Instance().MessageDispatch(1, (int)EntityName.m_uimanage, Message.LIFE_IS_CHANGE, 0.0, null);
                }
            }
            // The combo counter advances by one on every hit, including during UniqueSkillMode.
            sceneUIManage.ShowComboCount(1);

            if (other.CompareTag("environment"))
            {
                other.rigidbody.AddForce(-transform.forward * environmentForce, ForceMode.Impulse);
            }

            if (GlobalInf.CurrentQuality >= Quality.Medium)
            {
                // The blood effect is placed at effectPos relative to parent when one is set,
                // otherwise at the root's origin, and is turned to face the camera.
                GameObject bloodEffects = senceData.gushBloodEffects.GetBloodEffects();
                if (parent != null)
                {
                    bloodEffects.transform.parent = parent;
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


            // Deactivation triggers OnDisable, which clears the stage flags, before the transform
            // goes back to the pool in a new wrapper.
            gameObject.SetActiveRecursively(false);
            FlyBombPool.Instance().Store(new FlyBombItem(m_transfrom));

        }
    }

    void FirstStageMove()
    {
        // Below medium quality the speed drops to 10 and stays there for this instance.
        if (GlobalInf.CurrentQuality < Quality.Medium)
        {
            speed = 10.0f;
        }

        m_transfrom.Translate( dir * speed * Time.deltaTime, Space.World);

        // Records the strike point in the struck object's local space so the blood effect can be
        // placed there.
        if (Physics.Raycast(m_transfrom.position, -m_transfrom.forward, out hit, seeDis, playerLayer))
        {
            effectPos = hit.transform.InverseTransformPoint(hit.point);
        }
    }

    void SecondStageMove()
    {
        if (GlobalInf.CurrentQuality < Quality.Medium)
        {
            speed = 10.0f;
        }

        // Moves backward along its own forward axis at secSpeed until it is within minDis of the
        // root in z.
        dir = -m_transfrom.forward;
        m_transfrom.Translate(dir * Time.deltaTime * secSpeed, Space.World);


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
        // Example: a draw of (3, -7, -4) is applied unchanged as an impulse to the root, both
        // thighs, the left hand and the right foot; z is never positive.
        randomForce = new Vector3(Random.Range(-forceForRandom, forceForRandom),
                                Random.Range(-forceForRandom,forceForRandom),
                                Random.Range(-forceForRandom,0));

        senceData.root.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.l_thigh.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.r_thigh.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.l_hand.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.r_foot.rigidbody.AddForce(randomForce, ForceMode.Impulse);
    }

    /// <summary>
    /// Stores the selected weapon's damage in the damage field, which the damage popup also reads.
    /// </summary>
    void GetDamage() 
    {
        damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
    }
}
