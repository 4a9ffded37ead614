/*
 * Drives a crossbow in the two control modes chosen by WeaponVar.operateMode. On enable it either
 * mounts itself on the main camera at a preset pose (first person) or drops into the world as a
 * physics object at the stored hit point (command mode). Each shot plays a sound and animations
 * and gives the arrow currently held a flight target; a new arrow is fetched from the pool after a
 * delay. SetPool must run before the first shot, because it loads the arrow that the shooting code
 * uses.
 */
using UnityEngine;

/// <summary>
/// 弩。
/// </summary>
public  class Crossbow : BowTypeBaseControl {

    
    /// <summary>
    /// 动画播放组件。
    /// </summary>
    public Animation _myAni;
    /// <summary>
    /// 弓箭节点位置。
    /// </summary>
    public Transform arrowPos;
    /// <summary>
    /// 换弹UI摄像机。
    /// </summary>
    private Camera _uiCamera;
    /// <summary>
    /// 第一人称弓箭位置。
    /// </summary>
    private Transform crossBowPos;
    /// <summary>
    /// 弓箭。
    /// </summary>
    private Transform arrow;
    /// <summary>
    /// 自身transform缓存。
    /// </summary>
    private Transform myTransform;
    /// <summary>
    /// 消除UI提示标签引用。
    /// </summary>
    private GameObject shotFlag;
    /// <summary>
    /// 是否是第一个箭。
    /// </summary>
    private bool first = true;
    /// <summary>
    /// 场景数据。
    /// </summary>
    private PublicSenceData senceData;
    /// <summary>
    /// 武器数据。
    /// </summary>
    private PublicWeaponData weaponData;
    /// <summary>
    /// 弓的材质。
    /// </summary>
    public  Renderer[] renders;
    /// <summary>
    /// 射箭的时间。
    /// </summary>
    private float preTime;
	/// <summary>
	/// 拉紧弓速。
	/// </summary>
	public AudioClip clip;
	/// <summary>
	/// 释放弓音效。
	/// </summary>
	public AudioClip shotClip;
    /// <summary>
    /// 碰撞器
    /// </summary>
    RaycastHit hit;
    #region 箭指向瞄准位置。
    /// <summary>
    /// 角色层。
    /// </summary>
    private int layer = 1 << 13;
    /// <summary>
    /// 角色ragdoll层。
    /// </summary>
    private int playerLayer = 1 << 9;
    /// <summary>
    /// 瞄准距离。
    /// </summary>
    private float dis = 50;
    #endregion

    void Awake()
    {
        //获取自身transform缓存。
        myTransform = transform;
        //获得场景数据。
        senceData = Camera.main.GetComponent<PublicSenceData>();
        //获得武器数据。
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
		// The first-person pose is copied from a CrossbowPos child of the main camera, so that
		// child must exist before this mode is used.
		crossBowPos = Camera.main.transform.FindChild("CrossbowPos");
		//获取消除面板的引用，并设置射击提示引用。
		GameObject m_uiPanel = GameObject.Find("UI Root");
		// shotFlag is the on-screen aim marker whose position later defines the aim ray.
		shotFlag = m_uiPanel.GetComponent<UIManageScene>().gunShotFlag;
		//获取UI摄像机
		_uiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
    }

    void OnEnable()
    {
        // Resetting first lets the first shot after enabling fire without any cooldown.
        first = true;
        //判断是否是第一人称模式。
        if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
        {
            // In first person the bow follows the camera as a kinematic trigger, so physics does
            // not move it.
            myTransform.rigidbody.isKinematic = true;
            myTransform.collider.isTrigger = true;
            myTransform.parent = Camera.main.transform;
            myTransform.localPosition = crossBowPos.localPosition;
            myTransform.localEulerAngles = crossBowPos.localEulerAngles;
        }
        else if (WeaponVar.operateMode == WeaponOperateMode.Commond)
        {
            myTransform.rigidbody.isKinematic = false;
            myTransform.collider.isTrigger = false;
            myTransform.parent = null;
            // In command mode it becomes a free rigid body placed at the point stored in
            // NullWeaponState<Weapon>.Hit.
            myTransform.position = NullWeaponState<Weapon>.Hit.point;
        }
    }

    void Update()
    {
        // While a press that started over UI is held, no weapon input is handled.
        if (DetectUIState.inUIState)
        {
            return;
        }

        if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
        {
            FirstPersonControl();
        }
        else if (WeaponVar.operateMode == WeaponOperateMode.Commond)
        {
            ThirdPersonControl();
        }
    }
    /// <summary>
    /// 第一人称模式控制。
    /// </summary>
    void FirstPersonControl()
    {
        // Firing happens on button release, with at least 0.5 seconds between shots; the first
        // shot after enabling only starts the timer.
        if (Input.GetMouseButtonUp(0))
        {
            if (first)
            {
                first = false;
                preTime = Time.time;
            }
            else
            {
                // Example: with shots at 1.0 s and 1.3 s, the second returns early without
                // touching preTime, so the next allowed shot is at 1.5 s.
                if (Time.time - preTime < 0.5f)
                {
                    return;
                }
                preTime = Time.time;
            }
            senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);

			SoundManage.Instance.PlaySingle(shotClip);

            _myAni.Play("shoot");
            // The reload clip is queued to play right after the shoot clip.
            _myAni.PlayQueued("beload");

            // The held arrow is aimed before the delayed GetArrow replaces it, so this order
            // matters.
            SetArrowTarget();
            // Half a second later a new arrow is fetched, matching the 0.5 s cooldown.
            Invoke("GetArrow", 0.5f);
        }
    }
    /// <summary>
    /// 第三人称模式控制。
    /// </summary>
    void ThirdPersonControl()
    {
        // In command mode, holding the button fires repeatedly, at most once every 1.2 seconds,
        // while aiming at the target's spine2.
        if (Input.GetMouseButton(0))
        {
            myTransform.LookAt(senceData.spine2);
            // LookAt points forward at spine2; flipping forward turns the model's back axis toward
            // it.
            myTransform.forward = -myTransform.forward;


            if (first)
            {
                preTime = Time.time;
                first = false;
            }
            else
            {
                float detal = Time.time - preTime;
                if (detal < 1.2f)
                {
                    return;
                }
                preTime = Time.time;
            }
            senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);

			SoundManage.Instance.PlaySingle(shotClip);
				
            // Here the reload clip plays before the shoot clip, the reverse of first person.
            _myAni.Play("beload");
            _myAni.PlayQueued("shoot");

            SetThirdTarget();
            // 0.7 seconds after the shot a new arrow is loaded.
            Invoke("GetArrow", 0.7f);


        }
        else if (Input.GetMouseButtonUp(0))
        {
            // Releasing the button cancels any pending GetArrow and sends a TO_NULL_WEAPON message
            // through the dispatcher.
            CancelInvoke();
            DispatchMessage.Instance().MessageDispatch(1, 1, Message.TO_NULL_WEAPON, 0, null);
        }
    }
    /// <summary>
    /// 设置弹夹专用对象池。
    /// </summary>
    /// <param name="pool">对象池。</param>
    public override void SetPool(BowTypePool pool)
    {
        this.pool = pool;

        // Loading the first arrow here means a pool must be set before any shot uses arrow.
        GetArrow();
    }
    /// <summary>
    /// 从对象池中获取弓箭。
    /// </summary>
    void GetArrow()
    {
        // Each arrow is taken from the pool and parented to CrossArrowPos with a zeroed local
        // pose, so it rides on the bow until it is shot.
        arrow = pool.New(PublicWeaponData.WeaponID.CrossArrow_ID);

        arrow.parent = myTransform.FindChild("CrossArrowPos");
        arrow.localPosition = Vector3.zero;
        arrow.localEulerAngles = Vector3.zero;
    }
    /// <summary>
    /// 射出弓箭，设置箭飞行目标。
    /// </summary>
    void SetArrowTarget()
    {
        // The aim marker's world position is projected through the UI camera to screen space, then
        // cast into the world through the main camera.
        Vector3 shootPoint = _uiCamera.WorldToScreenPoint(shotFlag.transform.position);
        // The first ray checks only layer 13 within 50 units and sets where the arrow flies; if it
        // hits nothing, the arrow gets no new target.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(shootPoint), out hit, dis, layer))
        {
            arrow.GetComponent<Arrow>().SetTarget(hit.point, false);
        }
        // The second ray checks layer 9 and picks the transform the arrow attaches to; the two
        // casts are independent, so either, both or neither can hit.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(shootPoint), out hit, dis, playerLayer))
        {
            arrow.GetComponent<Arrow>().SetParent(hit.transform);
        }
    }
    /// <summary>
    /// 为第三人称提供瞄准位置。
    /// </summary>
    void SetThirdTarget()
    {
        // In command mode the arrow flies straight to spine2's current position.
        arrow.GetComponent<Arrow>().SetTarget(senceData.spine2.position, false);
    }

    void OnDisable()
    {
        // Pending GetArrow calls are dropped so no arrow is fetched while the bow is disabled.
        CancelInvoke();
    }
}
