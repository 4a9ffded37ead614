/*
 * Moves a fired arrow in two phases and applies its hit. SetTarget aims the arrow at a world point
 * and starts the straight flight. FirstStageMove then moves it each frame and casts a short
 * backward ray to record where it enters a character. The first trigger contact with a "root" or
 * "collision" collider ends the flight: it sticks the arrow to a body, plays blood and shake
 * effects, and applies either damage or small-game coin rewards. It then schedules a knockback
 * push and starts SecondStageMove, which backs the arrow up until its z matches the scene root.
 */
using UnityEngine;

/// <summary>
/// 箭运动脚本。
/// </summary>
public class Arrow : MonoBehaviour
{
    /// <summary>
    /// Tolerance on the z distance to the scene root at which the backward second phase stops.
    /// </summary>
    private const float minDis = 0.1f;  //minDis为箭移动时的的最小判定距离
    private const float maxDis = -5f;

    public float speed = 40f;           //箭的飞行速度
    private float secSpeed = 10f;           //箭的飞行速度
    /// <summary>
    /// Length of the backward ray in FirstStageMove that finds the entry point on a character.
    /// </summary>
    private float seeDis = 0.7f;
    /// <summary>
    /// Layer mask 512 is 1 &lt;&lt; 9, so these raycasts only hit objects on layer 9.
    /// </summary>
    private int playerLayer = 512;
    /// <summary>
    /// Seconds between the hit and the knockback push in AddForce.
    /// </summary>
    private float forceDelayTime = 0.1f;

    public float forceMul = 20f;  //决定对角色产生作用力的幅度

    private Vector3 target;

    private bool firstStageMove = false;

    private bool secondStageMove = false;

    /// <summary>
    /// One-shot guard: only the first qualifying trigger contact after SetTarget is processed, and
    /// SetTarget sets it again for the next flight.
    /// </summary>
    private bool trigger = true;

    private Transform myTransform;      //迭代速度优化

    private PublicSenceData senceData;

    private float damage = 1f;

    private Transform parent;

    public AudioClip clip;    //声音效果

    public PublicWeaponData weaponData;

    private RaycastHit hit;

    private Vector3 effectPos;

    private bool recycle = false;

    private Vector3 dir;

    [HideInInspector]
    public Renderer render; //显示包围盒

    private UIManageScene sceneUIManage;

    /// <summary>
    /// Set on a hit and cleared by SetTarget and SetParent; while it is set, Update pins the arrow
    /// to its parent's origin.
    /// </summary>
    private bool hasShot;

    void Awake()
    {
        myTransform = this.transform;
    }

    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
    }

    void Update()
    {
        if (firstStageMove)
        {
            FirstStageMove();
        }
        else if (secondStageMove)
        {
            SecondStageMove();
        }

        if (hasShot)
        {
            // Keeps a stuck arrow attached to the moving body: a drift of 0.6 units from the
            // parent origin snaps it back to zero, while a drift of 0.4 is left alone.
            if (Vector3.Distance(myTransform.localPosition, Vector3.zero) > 0.5f)
            {
                myTransform.localPosition = Vector3.zero;
            }
        }
    }

    void FirstStageMove()  //箭命中敌人之前直线前进至敌人
    {
        // Space.World moves the arrow along the world direction computed in SetTarget, whatever
        // the arrow's own rotation is.
        myTransform.Translate(dir * speed * Time.deltaTime, Space.World);

        if (Physics.Raycast(myTransform.position, -myTransform.forward, out hit, seeDis, playerLayer))
        {
            // The hit is stored in the struck transform's local space, so the blood effect placed
            // later follows that body part if it moves.
            effectPos = hit.transform.InverseTransformPoint(hit.point);
        }

    }

    void SecondStageMove()  //箭穿透，插到场景点
    {
        dir = -myTransform.forward;
        myTransform.Translate(dir * Time.deltaTime * secSpeed, Space.World);

        // Once the arrow is within 0.1 units of the root on z, it stops; a non-recycled arrow with
        // no chosen parent is parked on the root.
        if (Mathf.Abs(myTransform.position.z - senceData.root.position.z) < minDis)
        {
            secondStageMove = false;

            if (parent == null && !recycle)
            {
                myTransform.parent = senceData.root;
                myTransform.localPosition = Vector3.zero;
            }

        }

    }

    void StoreArrow()
    {
        // Hides the arrow once it is more than 5 units behind the scene root on z.
        if (myTransform.position.z - senceData.root.position.z < maxDis)
        {

            NGUITools.SetActive(myTransform.gameObject, false);
        }
    }


    public void SetTarget(Vector3 target, bool recycle = false)
    {
        this.recycle = recycle;
        // Clearing hit means OnTriggerEnter cannot reuse a transform found during a previous
        // flight when it picks a fallback parent.
        hit = new RaycastHit();
        // Detaching from the previous body means the world-space translation is not carried along
        // by an old parent.
        myTransform.parent = null;
        this.target = target;
        firstStageMove = true;
        dir = (target - myTransform.position).normalized;
        trigger = true;
        hasShot = false;
    }

    /// <summary>
    /// A null parent makes the hit fall back to the last raycast transform, or to the scene root.
    /// </summary>
    public void SetParent(Transform parent)
    {
        this.parent = parent;
        hasShot = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (trigger)
        {
            if (other.CompareTag("root") || other.CompareTag("collision"))
            {
                hasShot = true;
                trigger = false;

                DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack);
                HelpStand.instance.StandHandle(1f);
                senceData.gunShake.Play("GunScreenShake");

                // Recycled arrows are not reparented because they are hidden at the end of the
                // hit.
                if (!recycle)
                {
                    myTransform.parent = parent;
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
                // Fallback order when no parent was set: first the body found by the backward ray,
                // otherwise the scene root.
                if (parent == null && !recycle)
                {
                    if (hit.transform != null)
                    {
                        myTransform.parent = hit.transform;
                        myTransform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        myTransform.parent = senceData.root;
                        myTransform.localPosition = Vector3.zero;
                    }
                }

                if (ExecuteEnter.inSmallGameMode)   //出现金币和宝石
                {
                    // The count is raised before the lookup, so the first hit asks the reward
                    // table for count 1.
                    GameVar.SGameHitCount++;
                    int temp1 = ReadConfigTable.GetRewardNum((int)SGameReward.GameMode.bow, GameVar.SGameHitCount);

                    GameVar.SetSgameCoin(GameVar.GetSgameCoin() + temp1);

                    GameObject uiCoinGem = GameObject.Find("UI Root/CoinGemsEffect");
                    // Converts the hit point from world space to the screen, then into the UI
                    // camera's world space, so the coin effect appears over the struck collider.
                    Vector3 pos22 = Camera.main.WorldToScreenPoint(other.transform.position);
                    Vector3 pos22_2 = UICamera.currentCamera.ScreenToWorldPoint(pos22);
                    uiCoinGem.GetComponent<CoinGemsEffect>().GetCoinEffect(pos22_2, true);
                }
                // The delayed push runs after the arrow has been reparented, so it uses the
                // arrow's final forward direction.
                Invoke("AddForce", forceDelayTime);

                firstStageMove = false;
                secondStageMove = true;


                // Outside small-game mode, the damage comes from the currently selected weapon and
                // is subtracted from the player life.
                if (!ExecuteEnter.inSmallGameMode)  //当命中目标角色而非死亡游戏模式的状态时，箭造成一定的伤害
                {
                    GetDamage();
                    GameVar.ChangeLife(-damage);
					
					if(GlobalInf.CurrentQuality >= Quality.Medium)
					{
	                    sceneUIManage.ShowDamage(other.transform, (int)damage, true);
					}

                    sceneUIManage.ShowComboCount(1);


                }

                SoundManage.Instance.PlaySingle(clip);
                senceData.gunShake.Play("GunScreenShake");

                // Recycled arrows vanish at the moment of impact instead of staying stuck in the
                // body.
                if (recycle)
                {
                    NGUITools.SetActive(myTransform.gameObject, false);
                }

                
                if (!ExecuteEnter.inSmallGameMode)
                {
                    DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE);
                }


            }
        }
        // This runs on every trigger contact, including ones the guard above ignores.
        HelpStand.instance.StandHandle(1f);
    }

    /// <summary>
    /// Pushes the ragdoll root with VelocityChange, so the result does not depend on mass. The push
    /// goes backward along the arrow, except for the slingshot, where it goes forward.
    /// </summary>
    void AddForce()
    {
        if (weaponData.selectWeapon != PublicWeaponData.WeaponID.Slingshot_ID)
        {
            senceData.root.rigidbody.AddForce(-myTransform.forward * forceMul, ForceMode.VelocityChange);
        }
        else
        {
            senceData.root.rigidbody.AddForce(myTransform.forward * forceMul, ForceMode.VelocityChange);
        }
    }

    /// <summary>
    /// Clearing both phases stops a reactivated pooled arrow from moving until SetTarget is called
    /// again.
    /// </summary>
    void OnDisable()
    {
        firstStageMove = false;
        secondStageMove = false;
    }

    void GetDamage()
    {
        damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
    }

}
