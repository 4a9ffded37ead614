/*
 * Drives a slingshot weapon in two modes set by WeaponVar.operateMode. In first person it rides on
 * the main camera and fires where the UI aim flag points; in command mode it stands in the world
 * and fires repeatedly at the scene's spine2. Each shot plays the beload draw, sets the current
 * rocket's Arrow target and plays shoot. After a delay, GetRocket attaches a fresh rocket from the
 * pool to joint4. SetPool must run before the first shot, since it supplies both the pool and the
 * first rocket.
 */
using UnityEngine;
using System.Collections;

public class Slingshot : BowTypeBaseControl
{

    public Animation _myAni;

    private Transform myTransform;

    private Transform slingshotPos;

    private Camera _uiCamera;

    private GameObject shotFlag;

    private Transform rocket;

    private PublicSenceData senceData;

    private PublicWeaponData weaponData;

    /// <summary>
    /// test 闪光
    /// </summary>
    public Renderer render;

    public AudioClip bowClip;

    public AudioClip shotClip;

    //箭弦超过此长度才能发射
    private float normalTimeFlag = 0.8f;

    //弓发射速度

    private float animationSpeed = 1f;

    /// <summary>
    /// Marks the first aiming frame in command mode; only OnEnable sets it back to true.
    /// </summary>
    private bool first = true;

    void Awake()
    {
        myTransform = transform;

        slingshotPos = Camera.main.transform.FindChild("Slingshot");

        _uiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();

        GameObject uiRoot = GameObject.Find("UI Root");

        shotFlag = uiRoot.GetComponent<UIManageScene>().gunShotFlag;

        senceData = Camera.main.GetComponent<PublicSenceData>();

        weaponData = Camera.main.GetComponent<PublicWeaponData>();
    }

    //激活时复位状态并且重新开始
    void OnEnable()
    {
        first = true;
        if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
        {
            // In first person the slingshot is kinematic and a trigger, parented to the main
            // camera at the pose of the camera's Slingshot child.
            myTransform.rigidbody.isKinematic = true;
            myTransform.collider.isTrigger = true;
            myTransform.parent = Camera.main.transform;
            myTransform.localPosition = slingshotPos.localPosition;
            myTransform.localEulerAngles = slingshotPos.localEulerAngles;

        }
        else if (WeaponVar.operateMode == WeaponOperateMode.Commond)
        {
            myTransform.rigidbody.isKinematic = false;
            myTransform.collider.isTrigger = false;
            myTransform.parent = null;

            // In command mode physics and solid collision are turned on, and the slingshot is
            // placed at the point stored in NullWeaponState's shared Hit.
            RaycastHit hit = NullWeaponState<Weapon>.Hit;
            myTransform.position = hit.point;
        }
    }

    void Update()
    {
        
        // All input is ignored while a UI is open.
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
    /// Only layer 13 counts for first-person aiming rays, up to dis = 50 units.
    /// </summary>
    private int layer = 1 << 13;

    private int playerLayer = 1 << 9;

    private float dis = 50f;

    /// <summary>
    /// Holds the furthest draw point reached during the current press; it is reset to 0 on every
    /// release.
    /// </summary>
    private float normalTime;

    private float preTime;


    private RaycastHit hit;

    private void FirstPersonControl()
    {
        if (Input.GetMouseButtonDown(0))
        {
            _myAni["beload"].speed = this.animationSpeed;
            _myAni.Play("beload");
            SoundManage.Instance.PlaySingle(bowClip);
        }
        if (Input.GetMouseButton(0))
        {
            //再射一箭的话需要恢复，不然之前的action可能会将speed位为负数
            if (normalTime < _myAni["beload"].normalizedTime)
            {
                normalTime = _myAni["beload"].normalizedTime;
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            // A release before 0.8 of the draw plays beload at negative speed and fires nothing.
            // For example, a release at 0.6 cancels, while 0.85 shoots.
            if (normalTime < normalTimeFlag)
            {
                _myAni["beload"].speed = -this.animationSpeed;
                _myAni.Play("beload");
                normalTime = 0;
            }
            //松手发射
            else
            {
                senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);
                _myAni.Stop();
                normalTime = 0;
                SetArrowTarget();
                _myAni.Play("shoot");
                // The next rocket is attached 0.7 s after release; until then, rocket still refers
                // to the one just fired.
                Invoke("GetRocket", 0.7f);
                SoundManage.Instance.PlaySingle(shotClip);
            }
        }
    }


    private void ThirdPersonControl()
    {
     
        //按下开始瞄准
        if (Input.GetMouseButton(0))
        {
            myTransform.LookAt(senceData.spine2);
            // LookAt points forward at spine2, and negating forward then turns the slingshot's
            // back toward it.
            myTransform.forward = -myTransform.forward;
            if (first)
            {
                preTime = Time.time;
                first = false;
            }
            else
            {
                // While the button is held, a new shot starts at most every 0.7 s. Because first
                // is reset only in OnEnable, a later press also waits out that spacing from the
                // previous shot.
                float dur = Time.time - preTime;
                if (dur < 0.7f)
                {
                    return;
                }
                preTime = Time.time;
            }

            senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);
            _myAni.Play("beload");
            SoundManage.Instance.PlaySingle(bowClip);
            // The coroutine is started by name so that StopCoroutine("ShotArrow") can stop it on
            // release.
            StartCoroutine("ShotArrow");
        }
        else if (Input.GetMouseButtonUp(0))
        {
            StopCoroutine("ShotArrow");
            CancelInvoke();
            // Release stops any pending shot and rocket fetch, then sends TO_NULL_WEAPON to the
            // weapon entity through the dispatcher.
            DispatchMessage.Instance().MessageDispatch(1, (int)EntityName.m_weapon, Message.TO_NULL_WEAPON, 0, null);
        }
    }

    //发射动画
    IEnumerator ShotArrow()
    {
        // Waits until the draw is 80% through, then shoots at spine2 and attaches the next rocket
        // 0.5 s later.
        while (_myAni["beload"].normalizedTime < 0.8f)
        {
            yield return null;
        }
        _myAni.Play("shoot");
        SetThirdTarget();
        Invoke("GetRocket", 0.5f);
    }

    //设置箭的瞄准目标
    private void SetThirdTarget()
    {
        rocket.GetComponent<Arrow>().SetTarget(senceData.spine2.position, true);
    }

    //new Rocket
    private void GetRocket()
    {
        rocket = pool.New(PublicWeaponData.WeaponID.SlingshotRocket);
        rocket.parent = myTransform.FindChild("joint4");
        rocket.localPosition = Vector3.zero;

    }

    /// <summary>
    /// SetArrowTarget and SetThirdTarget both act on the rocket attached here.
    /// </summary>
    public override void SetPool(BowTypePool pool)
    {
        this.pool = pool;
        GetRocket();
    }

    //设置发射目标
    public void SetArrowTarget()
    {
        // The aim flag lives in the UI camera's space, so its world position becomes a screen
        // point and is cast back as a ray from the main camera. If nothing is hit, the rocket's
        // target is left unchanged.
        Vector3 point = _uiCamera.WorldToScreenPoint(shotFlag.transform.position);
        if (Physics.Raycast(Camera.main.ScreenPointToRay(point), out hit, dis, layer))
        {
            rocket.GetComponent<Arrow>().SetTarget(hit.point, true);
        }

    }


    void OnDisable()
    {
        // Drops pending GetRocket calls when the slingshot is hidden.
        CancelInvoke();
    }
}
