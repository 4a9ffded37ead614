/*
 * Drives one thrown blade from launch to impact. Moved starts a single flight along a normalized
 * direction, and Update then moves and spins the blade each frame while a short ray ahead records
 * where it will land on layer 9. OnTriggerEnter resolves the first hit on a "collision" or "root"
 * collider during flight: it stops the blade, sends attack messages, shakes the camera, pushes
 * rigidbodies, subtracts weapon damage from life and pins the blade to the ray's target or to the
 * scene root. OnEnable and OnDisable reset the trigger, movement and layer, but nothing here sets
 * `first` back to true.
 */
using UnityEngine;

public class FlyCutterControl : MonoBehaviour
{
    private Transform myTransform;
    public bool shouldRotate = true;
    private Vector3 dir;
    private bool move = false;
    /// <summary>
    /// Update overwrites this every frame while moving: 8 in Commond mode, 5 in First_Person, and
    /// in any other mode it keeps the last value.
    /// </summary>
    private float speed = 8;
    private PublicSenceData senceData;
    private float seeDis = 1;
    /// <summary>
    /// Filled by Update's raycast and read in OnTriggerEnter; Moved clears it so a target from an
    /// earlier throw is not reused.
    /// </summary>
    private RaycastHit hit;
    /// <summary>
    /// Holds the ray hit point in hit.transform's local space, so it can be used directly as
    /// localPosition once the blade is parented to that transform.
    /// </summary>
    private Vector3 hitPos;
    private Collider myCollider;

    public AudioClip clip;
    public AudioClip attackClip;
    private PublicWeaponData weaponData;

    public Renderer render;
    public Renderer renderSec;

    /// <summary>
    /// Moved clears this, and OnDisable does not restore it.
    /// </summary>
    public bool first = true;//判断是否是第一次打出

    private bool firstTrigger = true;

    private UIManageScene sceneUIManage;

    private float damage;

    //旋转速度
    private float rotateSpeed = 270f;

    void Start()
    {
        myTransform = transform;
        myCollider = this.myTransform.GetComponent<Collider>();

        // Start needs the main camera to carry PublicSenceData and PublicWeaponData, and needs an
        // object named "UI Root" with UIManageScene.
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
    }

    //Update is called once per frame
    void Update()
    {
        if (move)
        {
            if (WeaponVar.operateMode == WeaponOperateMode.Commond)
            {
                // Snaps z to the root's z before each translate, so any z part of dir is undone on
                // the next frame; the blade effectively travels only in x and y here.
                Vector3 pos = myTransform.position;
                pos.z = senceData.root.position.z;
                myTransform.position = pos;

                speed = 8f;//第三视角 飞刀的速度
            }
            else if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
            {
                speed = 5f;//第一视角 飞刀的速度
            }

            // Because dir is normalized, speed is in units per second, e.g. 8 * 0.02 s = 0.16
            // units per frame.
            myTransform.Translate(dir * Time.deltaTime * speed, Space.World);

            if (shouldRotate)//判断飞刀是否可转动
                myTransform.RotateAround(myTransform.TransformDirection(Vector3.up), rotateSpeed * Time.deltaTime);

            // Casts only against layer 9 (mask 1<<9) and only seeDis = 1 unit ahead; a hit also
            // moves this object to layer 0 until OnDisable restores 14.
            if (Physics.Raycast(myTransform.position, dir, out hit, seeDis,1<<9))
            {
                this.gameObject.layer=0;
                hitPos = hit.point;
                hitPos = hit.transform.InverseTransformPoint(hitPos);//将射线检测输出的结果（世界坐标的值）装换为贴图体的以自身为中心的坐标（可以理解为换算使得贴图体坐标的中心为其自己）
            }

            //当飞刀位于玩家背后1m位置关闭
            if (myTransform.position.z < senceData.root.position.z - 1)
            {
                // Deactivation runs OnDisable, which clears move and resets the layer; in Commond
                // mode z is pinned to the root, so this check does not fire there.
                NGUITools.SetActive(this.gameObject, false);
            }
        }
    }

    void OnDisable()
    {
        firstTrigger = true;
        move = false;

        this.gameObject.layer = 14;//重置为飞行状态 为了碰撞检测
    }

    void OnEnable()
    {
        firstTrigger = true;
        // Uses GetComponent instead of myCollider because OnEnable runs before Start on first
        // activation, when myCollider is still unset.
        transform.GetComponent<Collider>().isTrigger = true;//重置为trigger
    }

    public void Moved(Vector3 dir)
    {
        // A second call is ignored until `first` is set true from outside; a zero argument
        // normalizes to zero, so the blade would stay in place.
        if (!first)
        {
            return;
        }

        first = false;
        this.dir = dir.normalized;
        // With hit cleared, hit.transform stays null unless a raycast succeeds, and OnTriggerEnter
        // then pins the blade to the root instead.
        hit = default(RaycastHit);
        move = true;

        SoundManage.Instance.PlaySingle(clip);
    }

    public bool InMove()
    {
        return move;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.collider.CompareTag("collision") ||
            other.collider.CompareTag("root"))
        {
            // Clearing move first means only one impact per throw is handled; later triggers fall
            // through.
            if (move)
            {
                move = false;

                // Both modes send the same message (BombDart sends Stand_To_InAttack, other
                // weapons send To_Smooth_Attack). Commond mode also reparents the main camera
                // under cameraAnimation and shakes it there, while first person plays gunShake and
                // uses the longer StandHandle overload.
                if (WeaponVar.operateMode == WeaponOperateMode.Commond)
                {
                    if (weaponData.selectWeapon == PublicWeaponData.WeaponID.BombDart_ID)
                    {
                        DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack);
                    }
                    else
                    {
                        DispatchMessage.Instance().MessageDispatch(1, 0, Message.To_Smooth_Attack);
                    }

                    Camera.main.transform.parent = senceData.cameraAnimation.transform;

                    senceData.cameraAnimation.Play("GunScreenShake");

                    // Only a non-kinematic target is pushed: it gets a velocity change of dir *
                    // 10, and the root gets an impulse of dir.
                    if (other.rigidbody && !other.rigidbody.isKinematic)
                    {
                        other.rigidbody.AddForce(dir * 10, ForceMode.VelocityChange);
                        senceData.root.rigidbody.AddForce(dir, ForceMode.Impulse);
                    }

                    HelpStand.instance.StandHandle(1);//攻击时候让怪卡一下 造成小停顿
                }
                else
                {
                    if (weaponData.selectWeapon == PublicWeaponData.WeaponID.BombDart_ID)
                    {
                        DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack);
                    }
                    else
                    {
                        DispatchMessage.Instance().MessageDispatch(1, 0, Message.To_Smooth_Attack);
                    }

                    senceData.gunShake.Play("GunScreenShake");

                    if (other.rigidbody && !other.rigidbody.isKinematic)
                    {
                        other.rigidbody.AddForce(dir * 10, ForceMode.VelocityChange);
                        senceData.root.rigidbody.AddForce(dir, ForceMode.Impulse);
                    }

                    HelpStand.instance.StandHandle(2f, this, 5);//攻击时候让怪卡一下 造成小停顿
                }

                // Must run before ChangeLife; damage is looked up for the weapon selected at
                // impact time, not at throw time.
                GetDamage();

                // Passes the damage as a negative change, e.g. a weapon damage of 30 changes life
                // by -30, and then LIFE_IS_CHANGE is broadcast.
                GameVar.ChangeLife(-damage);

                if (GlobalInf.CurrentQuality >= Quality.Medium)
                {
                    sceneUIManage.ShowComboCount(1);
                    // The damage popup truncates to int, e.g. 12.7 shows as 12.
                    sceneUIManage.ShowDamage(other.transform, (int)damage, true);
                }

                DispatchMessage.Instance().MessageDispatch(1,2, Message.LIFE_IS_CHANGE);

                SoundManage.Instance.PlaySingle(attackClip);

                //------------------------------------击中敌人 掉下血液  动态实例化--------------------------------------
                if (GlobalInf.CurrentQuality >= Quality.Medium)
                {
                    GameObject bloodEF = senceData.gushBloodEffects.GetBloodEffects();

                    // With no ray hit, the blade and the blood effect sit at the root's origin;
                    // otherwise both sit at the recorded local hit point, so they follow the
                    // struck object.
                    if (hit.transform == null)
                    {
                        myTransform.parent = senceData.root;//设置飞刀为Root的子物体

                        myTransform.localPosition = Vector3.zero;//贴刀设置在Root的子物体里面也是使 这把飞刀和怪一起动

                        bloodEF.transform.parent = myTransform.parent;
                        bloodEF.transform.localPosition = Vector3.zero;
                    }
                    else
                    {
                        myTransform.parent = hit.transform;//设置飞刀为射线检测的击中物体的子物体

                        myTransform.localPosition = hitPos;//贴刀设置在Root的子物体里面也是使 这把飞刀和怪一起动

                        bloodEF.transform.parent = myTransform.parent;//设置飞刀为射线检测的击中物体的子物体

                        bloodEF.transform.localPosition = hitPos;//贴刀设置在Root的子物体里面也是使 这把飞刀和怪一起动

                    }
                    ParticleSystem effect = senceData.gushBloodEffects.GetEffect(bloodEF);

                    effect.Play();
                }
                else if (hit.transform == null)
                {
                    myTransform.parent = senceData.root;
                    myTransform.localPosition = Vector3.zero;
                }
                else
                {
                    myTransform.parent = hit.transform;
                    myTransform.localPosition = hitPos;
                }
                myTransform.gameObject.layer=0;

                if (weaponData.selectWeapon == PublicWeaponData.WeaponID.BombDart_ID)
                {
                    if (GlobalInf.CurrentQuality >= Quality.Medium)
                    {
                        weaponData.BombParticleInstance.transform.position = transform.position;
                        weaponData.BombParticleInstance.Play(true);
                    }

                    // BombDart also launches the root upward with a velocity change of 30 and
                    // hands the blade back to the flyCutterPool.
                    senceData.root.rigidbody.AddForce(Vector3.up * 30, ForceMode.VelocityChange);

                    FlyCutterState<Weapon>.Instance().flyCutterPool.Store(PublicWeaponData.WeaponID.BombDart_ID, myTransform);
                }
                else if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Prick_ID && GlobalInf.CurrentQuality >= Quality.Medium)
                {
                    // Prick at Medium quality or higher places a gas effect on the struck object
                    // with an emission rate of 1.
                    GameObject gas = weaponData.GetGas();
                    gas.transform.position=other.transform.position;
                    gas.GetComponent<ParticleSystem>().emissionRate=1;
                    gas.GetComponent<ParticleSystem>().Play(true);
                }
            }

        }
    }

    //获得伤害
    private void GetDamage()
    {
        damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
    }
}
