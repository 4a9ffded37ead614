/*
 * Runs a scripted special-attack sequence while GameVar.UniqueSkillMode is set. On the first
 * active frame it binds the rig to the boss and hides the normal UI. Update then moves through
 * stages based on counters: six disc swipes, four sword swipes in a fixed direction order, and a
 * timed window where every weapon is pinned to a slot and taps shake the camera. A UFO then
 * releases the boss and ends the mode. The stages advance as flyCutterCount reaches zero,
 * swordIndex reaches four and gunTimer passes timer, and the delayed steps are chained with
 * Invoke. While the mode is off, the object only follows the scene root at the offset captured in
 * Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class UniqueSkill : MonoBehaviour {
    /// <summary>
    /// Reference screen width for the swipe thresholds. They are multiplied by Screen.width / 480,
    /// so on a 960-pixel-wide screen every threshold doubles.
    /// </summary>
    const float DEFAULT_WIDTH = 480f;                                       //屏幕默认宽度
    /// <summary>
    /// Stays true until the first Update in skill mode. That frame sets the camera angle and calls
    /// BindBoss exactly once.
    /// </summary>
    public bool first=true;
    public Transform bindJoint;                                             //绑定的脊椎部位
    /// <summary>
    /// Values written into the limbs' local positions by the bind methods: x for the feet and y for
    /// the hands.
    /// </summary>
    private float lFootX=-0.7f;                                            //下部脚的位置
    private float rFootX=0.8f;                                             //下部脚的位置
    private float lHandY=0.08f;                                              //下部的手位置
    private float rHandY=0.219f;                                             //下部的手位置
    public Transform l_Foot;                                                    //绑定的左脚
    public Transform r_Foot;                                                    //绑定的右脚
    public Transform l_hand;                                                    //绑定的左手
    public Transform r_hand;                                                    //绑定的右手
    public Transform root;                                                    //绑定的脊椎
    public Transform head;                                                    //绑定的头部
    public GameObject[] flyCutter;                                          //飞行盘集合
    /// <summary>
    /// Counts down by one for each successful disc swipe and is reset to 6 in OnEnable. It is
    /// independent of flyCutter.Length, and reaching 0 moves Update on to the sword stage.
    /// </summary>
    private int flyCutterCount = 6;                                        //飞行盘计数
    private PublicSenceData senceData;
    /// <summary>
    /// Offset from the scene root to this object, captured in Start. It is reapplied every frame
    /// while the mode is off and whenever the pose is restored.
    /// </summary>
    private Vector3 relativePos;                                                //绑定的相对位置
    private Camera myUICamera;
    private PublicWeaponData weaponData;
    public Transform allGun;                                                    //当前场景的所有武器

    private Vector3 rootPos;
    private Quaternion playerRotation;
    private Quaternion rootRotation;
    public SpringJoint headJoint;

    private UIWidget weaponBar;
    private Camera myCamera;
    private Animation cameraAnimation;
    private UIManageScene uiManage;
    public GameObject blood;
    public GameObject UFOPre;

    /// <summary>
    /// Accumulates only after AllGun has run, which is when firstGetGun becomes false.
    /// </summary>
    private float gunTimer;                                                 //武器计时
    /// <summary>
    /// Compared against SqrMagnitude, so it is a squared pixel distance. At width 480, a value of
    /// 500 means a swipe of about 22.4 pixels.
    /// </summary>
    private float moveDis = 500f;                                           //飞盘飞出距离
    private float fireSlideTime;
    private float speed = 5f;                                               //子弹飞出速度
    /// <summary>
    /// Length in seconds of the weapon stage before the slider and UFO stage starts.
    /// </summary>
    private float timer = 10f;                                              //武器数量达到后计时
    private bool firstSlide = true;
    public GameObject senceTask;
    public GameObject rightCont;
    public GameObject firstPerson;
    public GameObject weaponShop;
    private Vector3 moved;
    private Vector3 end;
    private bool touchCutter = false;
    private Vector3 cameraEular = new Vector3(2.220001f, 180, 0);               //摄像机角度
    private Vector3 origin = Vector3.zero;                                  //起始点
    private RaycastHit hit;
    private float dis = 50f;
    /// <summary>
    /// Disc raycasts see only layer 14. A thrown disc is moved to layer 0 so that it cannot be
    /// picked again.
    /// </summary>
    private int layerMask = 1 << 14;
    /// <summary>
    /// Extra factor for sword swipes. At width 480 the threshold is 500 * 20 = 10000 squared, which
    /// is about 100 pixels.
    /// </summary>
    private float multi = 20f;
    public Transform[] swords;                                              //飞剑
    public Transform[] swordsDir;                                           //飞剑箭头
    private int swordIndex = 0;                                             //飞剑下标
    private bool firstSword = true;
    /// <summary>
    /// Sword i can only be launched by a swipe that starts on the UI collider whose name is
    /// swordDir[i], so the arrays are expected to hold four swords and four arrows.
    /// </summary>
    private string[] swordDir = new string[4] { "Left", "Right", "Top", "Down" };//飞剑方向
    private bool touchSword = false;
    private bool firstTop = true;
    /// <summary>
    /// The swordIndex value for which SetSwordsDir last updated the arrows. Starting at -1
    /// guarantees that the first call does its work.
    /// </summary>
    private int setSwordIndex = -1;
    private bool firstGetGun = true;
    private List<Transform> guns;                                            //武器引用
    /// <summary>
    /// AllGun writes one slot per gun, so it holds positions for at most 11 guns.
    /// </summary>
    private Vector3[] gunPos = new Vector3[11];
    [SerializeField]
    private Transform slider;                                               //滑翔车
    private RaycastHit slideHit;
    [SerializeField]
    private SpringJoint rootJoint;
    /// <summary>
    /// Scale from the touch deltaPosition to the velocity change used in SlideContinus.
    /// </summary>
    private float flag = 0.3f;
    /// <summary>
    /// Counts slide frames that hit the raycast. Every 51st hit picks a new slow-motion scale.
    /// </summary>
    private int count;
    private Vector3 force;
    private bool startSlide = false;
    private float myTimeScale = 0.1f;
    /// <summary>
    /// Height above the scene root at which the UFO is placed.
    /// </summary>
    private float high = 2;
    private GameObject ufoIns;
    private GameObject ufoChild;

    void Awake()
    {
        // Both lookups use exact hierarchy names. They run in Awake so the references exist before
        // Start or Update use them.
        uiManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
        myUICamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
    }

    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        // Depends on senceData, which is set on the line above. Update and the bind methods later
        // rely on this offset.
        relativePos = transform.position - senceData.root.position;         //保存摄像机和根节点的相对位置  用于死亡时还原位置
        // The player rotation and the root's local pose are captured here so the bind methods can
        // reset the rig to this pose before attaching it to the boss.
        playerRotation = senceData.player.rotation;
        rootPos = senceData.root.localPosition;
        rootRotation = senceData.root.localRotation;
        myCamera = Camera.main;
        weaponBar = GameObject.Find("BottomScrollView").GetComponent<UIWidget>();
    }

    void Update()
    {
        // While the mode is off, the early return leaves every stage counter untouched, so the
        // sequence picks up where it stopped.
        if (!GameVar.UniqueSkillMode)
        {
            transform.position = senceData.root.position + relativePos;
            return;
        }
        if (first)
        {
            first = false;
            Camera.main.transform.eulerAngles = cameraEular;
            BindBoss();
        }
        if (flyCutterCount > 0)                                 //飞行盘未全部发射出
        {
            FlyCutter();
        }
        else if (flyCutterCount <= 0)                           //飞行盘全部发射出
        {
            // The sword stage. RecycleFlyCutter is scheduled only once, 0.8 s after the last disc,
            // giving the discs time to fly.
            if (swordIndex < 4)                               //飞剑未全部发射出
            {
                if (firstSword)
                {
                    firstSword = false;
                    Invoke("RecycleFlyCutter", 0.8f);               //回收飞盘
                }
                TopShotSword();                             //发射飞剑
            }
            else
            {
                // When swordIndex is 4, SetSwordsDir hides every arrow once and returns early on
                // later frames.
                SetSwordsDir();
            }
        }

        // This can fire on the same frame that the fourth sword is launched. The swords are hidden
        // 2 s later, and the timed branch below starts on the next frame.
        if (flyCutterCount <= 0 && swordIndex >= 4 && firstGetGun)
        {
            Invoke("RecycleSword", 2f);
            AllGun();                                       //显示当前所有武器
            firstGetGun = false;
        }
        else if (!firstGetGun)
        {
            gunTimer += Time.deltaTime;
            // For the first timer seconds, each new touch shows a combo count and shakes the
            // camera. SetGunPos re-pins every gun to its slot each frame.
            if (gunTimer <= timer)
            {
                if (Input.touchCount > 0)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        uiManage.ShowComboCount(1);
                        Beng();
                    }
                }
                SetGunPos();
            }
            else
            {
                // Runs once when the weapon window ends. It enables the slider, moves the camera
                // 0.6 back along z, hides the guns and starts the UFO chain.
                if (firstSlide)
                {
                    slider.gameObject.active = true;
                    Vector3 cameraPos = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z-0.6f);
                    Camera.main.transform.position = cameraPos;
                    firstSlide = false;
                    RecycleGuns();
                    uiManage.CloseComboCount();
                    UFOAttack();
                }
            }
        }
    }
    /// <summary>
    /// Plays the "GunShake" clip on the scene camera's Animation.
    /// </summary>
    void Beng()
    {
        senceData.cameraAnimation.Play("GunShake");
    }

    void OnEnable()
    {
        // Only the disc count is reset here. The other stage flags keep their values across
        // disable and enable.
        flyCutterCount = 6;
    }
    /// <summary>
    /// 绑定Boss的隆起肌肉(空中发力)
    /// </summary>
    public void BindBossInForce()
    {
        //绑定Boss
        l_Foot.GetComponent<SpringJoint>().connectedBody = senceData.l_foot.rigidbody;
        // Each foot and hand SpringJoint is connected to the matching boss rigidbody, together
        // with the head. This differs from BindBoss, which connects only the head and the root.
        r_Foot.GetComponent<SpringJoint>().connectedBody = senceData.r_foot.rigidbody;
        l_hand.GetComponent<SpringJoint>().connectedBody = senceData.l_hand.rigidbody;
        r_hand.GetComponent<SpringJoint>().connectedBody = senceData.r_hand.rigidbody;
        head.GetComponent<SpringJoint>().connectedBody = senceData.head.rigidbody;

        // Restores the pose saved in Start. The object then ends up at root plus relativePos, so
        // the binding always starts from the same place.
        senceData.player.rotation = playerRotation;
        senceData.root.localPosition = rootPos;
        senceData.root.localRotation = rootRotation;
        transform.position = senceData.root.position;
        transform.position = senceData.root.position + relativePos;


        DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0, null);        //进入战斗模式

        // Lifts the bound joint by one unit and then moves the limbs to their stage offsets,
        // changing only the x of the feet and the y of the hands.
        bindJoint.transform.position += Vector3.up * 1f;
        Vector3 vect3 = l_Foot.localPosition;
        vect3.x = lFootX;
        l_Foot.localPosition = vect3;                                           //改变下部
        vect3 = r_Foot.localPosition;
        vect3.x = rFootX;
        r_Foot.localPosition = vect3;
        vect3 = l_hand.localPosition;
        vect3.y = lHandY;
        l_hand.localPosition = vect3;
        vect3 = r_hand.localPosition;
        vect3.y = rHandY;
        r_hand.localPosition = vect3;


        // Shifts the weapon anchor one unit along world forward.
        senceData.weaponPos.position += Vector3.forward; ;                      //武器朝向矫正
        //改变绑定后摄像机位置
        Vector3 cameraPos = new Vector3(senceData.root.position.x, senceData.root.position.y + GlobalCameraManage.relativeY, senceData.root.position.z + GlobalCameraManage.relativeZ);
        // Places the camera relative to the root using the offsets stored in GlobalCameraManage.
        Camera.main.transform.position = cameraPos;
    }


    /// <summary>
    /// 绑定Boss(显示飞盘)
    /// </summary>
    public void BindBoss()
    {
        // The task UI is optional. It is kept in a field so that UnActiveUfo can show it again
        // later, because GameObject.Find does not return inactive objects.
        senceTask = GameObject.Find("SenceTaskUI");                         //场景任务UI
        if (senceTask != null)
        {
            senceTask.gameObject.SetActiveRecursively(false);
            SenceTaskUI.isOpen = false;
        }

        WeaponVar.ChangeOperateMode(WeaponOperateMode.Commond);              //切换为操控模式

        // These objects must exist and be active at this point. They are stored in fields so that
        // UnActiveUfo can re-enable them after they are hidden.
        rightCont = GameObject.Find("GameRunUI/RightContent");              //右侧菜单
        rightCont.SetActiveRecursively(false);
        firstPerson = GameObject.Find("First_Person");                      //准心第一人称
        firstPerson.SetActiveRecursively(false);
        DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0, null);        //进入战斗模式
        //绑定Boss
        head.GetComponent<SpringJoint>().connectedBody = senceData.head.rigidbody;
        NGUITools.SetActive(weaponBar.gameObject, false);                  //隐藏武器框
        weaponShop = GameObject.Find("WeaponPackage");
        NGUITools.SetActive(weaponShop.gameObject, false);

        
        senceData.player.rotation = playerRotation;
        senceData.root.localPosition = rootPos;
        senceData.root.localRotation = rootRotation;
        transform.position = senceData.root.position;
        transform.position = senceData.root.position + relativePos;
        // Only the root and head joints are tied to the boss here. The limbs are only moved, not
        // connected.
        root.GetComponent<SpringJoint>().connectedBody = senceData.root.rigidbody;
        
        bindJoint.transform.position += Vector3.up * 1f;
        Vector3 vect3 = l_Foot.localPosition;
        vect3.x = lFootX;
        l_Foot.localPosition = vect3;                                           //改变下部
        vect3 = r_Foot.localPosition;
        vect3.x = rFootX;
        r_Foot.localPosition = vect3;
        vect3 = l_hand.localPosition;
        vect3.y = lHandY;
        l_hand.localPosition = vect3;
        vect3 = r_hand.localPosition;
        vect3.y = rHandY;
        r_hand.localPosition = vect3;
       
        
        senceData.weaponPos.position += Vector3.forward; ;                      //武器朝向矫正
        //改变绑定后摄像机位置
        Vector3 cameraPos = new Vector3(senceData.root.position.x, senceData.root.position.y + GlobalCameraManage.relativeY, senceData.root.position.z + GlobalCameraManage.relativeZ);
        Camera.main.transform.position = cameraPos;


        // Shows every disc. How many of them must be thrown is decided by flyCutterCount, not by
        // this array.
        for (int i = 0; i < flyCutter.Length; i++)
        {
            flyCutter[i].SetActiveRecursively(true);                            //显示飞行盘
        }

    }

    /// <summary>
    /// 飞行盘发射
    /// </summary>
    void FlyCutter()
    {
        // Only the first touch is read.
        if (Input.touchCount > 0)                                           //检测触摸
        {
            
            // Raycasts on every frame until a disc is hit. The hit is stored in the field so that
            // later Moved frames can launch that disc, and origin is the touch position on the
            // frame of that hit.
            if (!touchCutter)
            {
                if (Physics.Raycast(Camera.main.ScreenPointToRay((Vector3)Input.GetTouch(0).position), out hit, dis, layerMask))
                {
                    touchCutter = true;
                    origin = Input.GetTouch(0).position;
                    
                }
            }
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved && touchCutter)
            {
                moved = Input.GetTouch(0).position;
                // The threshold is scaled by screen width. At width 960 it is 500 * 960 / 480 =
                // 1000 squared, which is about 31.6 pixels.
                if (Vector3.SqrMagnitude(moved - origin) > moveDis * Screen.width / DEFAULT_WIDTH)
                {
                    Vector3 vect3;                                              //飞行射出方向
                    // Horizontal movement is mirrored (origin minus moved) while vertical movement
                    // keeps its sign. This direction is what FlyCutterControl.Moved receives.
                    vect3.x = origin.x - moved.x;
                    vect3.y = moved.y - origin.y;
                    vect3.z = 0;
                    hit.transform.GetComponent<FlyCutterControl>().Moved(vect3);
                    hit.transform.gameObject.layer = 0;
                    touchCutter = false;
                    flyCutterCount--;
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended && touchCutter)
            {
                // Lifting the finger before the threshold is reached releases the disc without
                // throwing it.
                touchCutter = false;
                origin = Vector3.zero;
            }

        }
    }

    /// <summary>
    /// 回收飞行盘
    /// </summary>
    void RecycleFlyCutter()
    {
        // Entries that are null are skipped.
        for (int i = 0; i < flyCutter.Length; i++)
        {
            if (flyCutter[i] != null)
            {
                NGUITools.SetActive(flyCutter[i].gameObject, false);
            }
        }
    }

    /// <summary>
    /// 顶射飞剑
    /// </summary>
    void TopShotSword()
    {
        #region 显示所有飞剑
        // All swords are shown once, on the first call.
        if (firstTop)
        {
            firstTop = false;
            for (int i = 0; i < swords.Length; i++)
            {
                swords[i].gameObject.SetActiveRecursively(true);                //显示所有飞剑
            }
        }
        #endregion
        // Keeps the arrow for the current sword visible.
        SetSwordsDir();

        #region 顶射飞剑
        if (Input.touchCount > 0)
        {
            RaycastHit hit;
            // The swipe must start on the UI-camera collider on layer 12 whose name matches the
            // current direction.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                origin = Input.GetTouch(0).position;
                if (Physics.Raycast(myUICamera.ScreenPointToRay(origin), out hit, 50f, 1 << 12))
                {
                    if (hit.collider.name == swordDir[swordIndex])
                    {
                        touchSword = true;
                    }
                }
            }
            if (touchSword)
            {
                // While touchSword is set, each Moved frame must still be over the same collider.
                // Frames spent off that collider are ignored without clearing the flag.
                if (Input.GetTouch(0).phase == TouchPhase.Moved)
                {
                    moved = Input.GetTouch(0).position;
                    if (Physics.Raycast(myUICamera.ScreenPointToRay(moved), out hit, 50f, 1 << 12))
                    {
                        if (hit.collider.name == swordDir[swordIndex])
                        {
                            touchSword = true;
                            if (Vector3.SqrMagnitude(moved - origin) > moveDis * multi * Screen.width / DEFAULT_WIDTH)
                            {
                                // Launches the current sword and advances to the next one. The
                                // next sword needs a new touch that starts on its own collider.
                                swords[swordIndex].GetComponent<ShotSwordControl>().Move();
                                swordIndex++;
                                touchSword = false;
                            }
                        }
                    }
                    
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// 回收飞剑
    /// </summary>
    void RecycleSword()
    {
        // Called by Update 2 s after the last sword is launched.
        for (int i = 0; i < swords.Length; i++)
        {
            NGUITools.SetActive(swords[i].gameObject, false);
        }
    }
    /// <summary>
    /// 设置飞剑方向
    /// </summary>
    void SetSwordsDir()
    {
        // Only does work when swordIndex has advanced. For example, at 2 it hides arrows 0 and 1
        // and shows arrow 2, and at 4 it hides them all.
        if (setSwordIndex >= swordIndex)
            return;
        for (int i = 0; i < swordIndex; i++)
        {
            swordsDir[i].gameObject.active = false;
        }
        if (swordIndex < 4)
        {
            swordsDir[swordIndex].gameObject.active = true;
        }
        setSwordIndex = swordIndex;
    }
    /// <summary>
    /// 显示所有武器
    /// </summary>
    void AllGun()
    {
        // Each gun is moved to the matching child of allGun, and that position is saved in gunPos.
        // This requires allGun to have at least as many children as there are guns.
        guns = weaponData.GetAllGun();
        int count = guns.Count;
        for (int i = 0; i < count; i++)
        {
            NGUITools.SetActive(guns[i].gameObject, true);
            gunPos[i] = allGun.GetChild(i).position;
            guns[i].position = allGun.GetChild(i).position;
        }
    }
    
    void SetGunPos()
    {
        // Runs every frame during the weapon window, so the guns keep their slots.
        for (int i = 0; i < guns.Count; i++)
        {
            guns[i].position = gunPos[i];
        }
    }
    /// <summary>
    /// 回收所有武器
    /// </summary>
    void RecycleGuns()
    {
        int count = guns.Count;
        for (int i = 0; i < count; i++)
        {
            NGUITools.SetActive(guns[i].gameObject, false);
        }
    }


    /// <summary>
    /// 持续扫射
    /// </summary>
    void SlideContinus()
    {
        // After 1.5 s of fixedTime since fireSlideTime, it restores normal time, ends the mode and
        // sets life to 0.
        if (Time.fixedTime - fireSlideTime > 1.5f)
        {
            Time.timeScale = 1;
            GameVar.UniqueSkillMode = false;
            GameVar.SetLife(0);
            GameRunUIManage.Instance.UpdateGameRunUI();
            return;
        }
        
        GameObject eff=null;
        // The particle effect is used only at medium quality or higher.
        if (GlobalInf.CurrentQuality >= Quality.Medium)
        {
            eff = senceData.GetJamEff();
        }
        // The force from the previous touch is applied again on every call, even when the screen
        // is not touched.
        senceData.root.rigidbody.AddForce(force, ForceMode.VelocityChange);
        if (Input.touchCount > 0)                                           //检测触摸
        {
            
            // A touch on layer 13 slows time and moves the slider to the hit point.
            if (Physics.Raycast(myCamera.ScreenPointToRay((Vector3)Input.GetTouch(0).position), out slideHit, 50f, 1<<13))
            {
                Time.timeScale = myTimeScale;
                
                slider.position = slideHit.point;
                // The finger movement becomes a velocity change with x mirrored. For example, a
                // delta of (10, -4) with flag 0.3 gives (-3, -1.2, 0).
                force = Input.GetTouch(0).deltaPosition*flag;
                force.x = force.x * -1;
                // count runs 1 to 51 and resets when it passes 50, so every 51st hit picks a
                // random time scale between 0.1 and 0.5 and shakes the camera.
                if (++count > 50)
                {
                    count = 0;
                    myTimeScale = Random.Range(0.1f, 0.5f);
                    senceData.cameraAnimation.Play("GunShake");
                }
                startSlide = true;
                senceData.root.rigidbody.AddForce(force, ForceMode.VelocityChange);
                // The effect is parented to the hit object when it is tagged "collision" or
                // "root", and to the scene root otherwise, then reset to that parent's origin.
                if (slideHit.transform.CompareTag("collision")||slideHit.transform.CompareTag("root"))
                {
                    if (GlobalInf.CurrentQuality >= Quality.Medium)
                    {
                        eff.transform.parent = slideHit.transform;
                    }
                }
                else
                {
                    if (GlobalInf.CurrentQuality >= Quality.Medium)
                    {
                        eff.transform.parent = senceData.root;
                    }
                }
                if (GlobalInf.CurrentQuality >= Quality.Medium)
                {
                    eff.transform.localPosition = Vector3.zero;
                    eff.GetComponent<ParticleSystem>().Play(true);
                }
            }
            else if (eff != null)
            {
                eff.GetComponent<ParticleSystem>().Stop(true);
            }
        }
    }


    public void UFOAttack()
    {
        // Starts the ending chain: ActiveAttack after 2 s, UnbindBoss 0.5 s after that, then
        // UnActiveUfo 1 s later.
        Camera.main.transform.position += Vector3.forward * 2f;
        ufoIns = Instantiate(UFOPre.gameObject) as GameObject;
        ufoChild = ufoIns.transform.GetChild(0).gameObject;
        ufoChild.gameObject.active = false;
        ufoIns.transform.position = senceData.root.position + Vector3.up*high;
        Invoke("ActiveAttack", 2f);
    }
    private void ActiveAttack()
    {
        if (ufoChild != null)
        {
            // Re-places the UFO above the root, which may have moved, then shows its child.
            ufoIns.transform.position = senceData.root.position + Vector3.up * high;
            ufoChild.gameObject.active = true;
            Invoke("UnbindBoss", 0.5f);
        }
    }

    private void UnbindBoss()
    {
        ufoIns.transform.position = senceData.root.position + Vector3.up * high;
        // Releases the head and root joints that BindBoss connected, then pushes the root down
        // with a velocity change of 100 units per second.
        head.GetComponent<SpringJoint>().connectedBody = null;
        root.GetComponent<SpringJoint>().connectedBody = null;
        senceData.root.rigidbody.AddForce(Vector3.down*100, ForceMode.VelocityChange);
        HelpStand.instance.StandHandle(1, null, 0);
        Invoke("UnActiveUfo", 1f);
    }
    private void UnActiveUfo()
    {
        // The UI is restored only in endless mode, using the references that BindBoss stored.
        ufoIns.SetActiveRecursively(false);
        GameVar.UniqueSkillMode=false;
        GameVar.SetLife(0);
        GameRunUIManage.Instance.UpdateGameRunUI();
        if (GameVar.inEndlessMode)
        {
            if (senceTask != null)
            {
                senceTask.gameObject.SetActiveRecursively(true);
                SenceTaskUI.isOpen = true;
            }
            WeaponVar.ChangeOperateMode(WeaponOperateMode.Commond);              //切换为操控模式
            
            rightCont.SetActiveRecursively(true);
            firstPerson.SetActiveRecursively(true);                      //准心第一人称
            NGUITools.SetActive(weaponBar.gameObject, true);                  //显示武器框
            NGUITools.SetActive(weaponShop.gameObject, true);
            GameVar.UniqueSkillMode = false;
        }
    }
}
