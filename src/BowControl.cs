/*
 * Handles bow input in two modes. In first person, pressing the button draws the nocked arrow and
 * releasing it fires only if the draw reached 0.8 of the animation; a new arrow is then nocked 0.5
 * seconds later. In command mode, holding the button aims the bow at spine2 and fires through
 * ShotArrow at most every 0.7 seconds, and releasing it cancels and asks for the empty weapon.
 * Arrows come from the pool given in SetPool, which also nocks the first one.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 弓箭控制类。
/// </summary>
public class BowControl : BowTypeBaseControl
{
    /// <summary>
    /// Normalized draw progress required to fire.
    /// </summary>
    private const float normalTimeFlag = 0.8f;

    private const float duration = 0.5f;

    public Transform arrowPos;   //箭的依附位置

    private Transform arrow;

    public Transform crosshair;   //外加的准心

    private RaycastHit hit;

    /// <summary>
    /// Layer mask 8192 is 1 &lt;&lt; 13, used for the aiming ray.
    /// </summary>
    private int layer = 8192; //射箭命中的层级

    private int playerLayer = 512;  //不等于角色层，以避免箭遮挡角色之间的判定问题

    /// <summary>
    /// Highest normalized draw time reached during the current hold.
    /// </summary>
    private float normalTime = 0;

    private float dis = 50.0f;

    private Transform myTransform;

    private bool down = false;

    private int count;

    private float animationSpeed = 2f;

    private Animation bowAnimation;

    private float timer = 1f;

    public AudioClip bowClip;

    public AudioClip arrowClip;

    private Transform bowPos;

    private PublicSenceData senceData;

    private PublicWeaponData weaponData;

    /// <summary>
    /// Lets the first command-mode shot after enabling fire without waiting the 0.7-second
    /// interval.
    /// </summary>
    private bool first = true;

    public Renderer[] renders;

    public Animation arrAni;

    /// <summary>
    /// True while an arrow is nocked; GetArrow sets it and firing clears it.
    /// </summary>
    private bool shot;

    private float preTime;

    void Awake()
    {
        myTransform = this.transform;
        bowPos = Camera.main.transform.FindChild("BowPos");
    }

    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
    }

    void OnEnable()
    {
        first = true;
        if (WeaponVar.operateMode == WeaponOperateMode.First_Person)
        {
            // In first person, the bow is kinematic with a trigger collider and rides on the
            // camera at the BowPos pose.
            myTransform.rigidbody.isKinematic = true;
            myTransform.FindChild("w48").collider.isTrigger = true;
            myTransform.parent = Camera.main.transform;
            myTransform.localPosition = bowPos.localPosition;
            myTransform.localEulerAngles = bowPos.localEulerAngles;
            bowAnimation = myTransform.GetComponent<Animation>();

            myTransform.FindChild("w48").localEulerAngles = new Vector3(90f, 0, 0);
        }
        else if (WeaponVar.operateMode == WeaponOperateMode.Commond)
        {
            // In command mode, the bow is a physical object dropped at the point stored by
            // NullWeaponState.
            myTransform.rigidbody.isKinematic = false;
            myTransform.FindChild("w48").collider.isTrigger = false;
            myTransform.parent = null;
            myTransform.position = NullWeaponState<Weapon>.Hit.point;
            myTransform.FindChild("w48").localEulerAngles = new Vector3(-180f, 0, 0);
        }
    }

    void Update()
    {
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

    void FirstPersonControl()
    {
        // A press only starts a draw when an arrow is nocked.
        if (Input.GetMouseButtonDown(0) && shot)
        {
            arrow.animation["NewArrow"].speed = animationSpeed;
            arrow.animation.Play("NewArrow");
            down = true;
            SoundManage.Instance.PlaySingle(bowClip);
        }

        if (Input.GetMouseButton(0))
        {
            if (!down)
            {
                return;
            }

            if (normalTime < arrow.animation["NewArrow"].normalizedTime)
            {
                normalTime = arrow.animation["NewArrow"].normalizedTime;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (!down)
            {
                return;
            }

            // Releasing at 0.6 plays the draw backward at speed -2 and fires nothing; releasing at
            // 0.85 fires.
            if (normalTime < normalTimeFlag)
            {
                arrow.animation["NewArrow"].speed = -animationSpeed;
                arrow.animation.Play("NewArrow");

                down = false;

                normalTime = 0;
            }
            else
            {
                senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);

                arrow.animation.Stop();

                normalTime = 0;
                down = false;
                shot = false;
                SetArrowTarget();
                bowAnimation.Play("BowShake");
                // A new arrow is taken after 0.5 s; clicks in that gap are ignored until it
                // arrives.
                Invoke("GetArrow", duration);

                SoundManage.Instance.PlaySingle(arrowClip);
            }
        }
    }

    void ThirdPersonControl()
    {
        if (Input.GetMouseButton(0))
        {
            myTransform.LookAt(senceData.spine2);

            if (!shot)
            {
                return;
            }

            if (first)
            {
                preTime = Time.time;
                first = false;
            }
            else
            {
                // Enforces the interval: a hold fires at 0s, 0.7s, 1.4s and so on, and frames in
                // between return early.
                float temp = Time.time - preTime;
                if (temp < 0.7f)
                {
                    return;
                }
                preTime = Time.time;
            }


            // Clearing shot stops another ShotArrow from starting until GetArrow nocks the next
            // arrow.
            shot = false;

            senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);
            arrAni.Play("beload");
            arrAni.PlayQueued("shoot",QueueMode.CompleteOthers);
            arrow.animation["NewArrow"].speed = animationSpeed;
            arrow.animation.Play("NewArrow");

            SoundManage.Instance.PlaySingle(bowClip);

            StartCoroutine("ShotArrow");
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // The coroutine is started by name, so stopping it by name ends it here.
            StopCoroutine("ShotArrow");
            CancelInvoke();
            DispatchMessage.Instance().MessageDispatch(1, 1, Message.TO_NULL_WEAPON);
        }
    }

    IEnumerator ShotArrow()
    {
        // Waits frame by frame until the draw reaches 0.8, then releases.
        while (arrow.animation["NewArrow"].normalizedTime < normalTimeFlag)
        {
            yield return null;
        }

        arrow.animation.Stop();
        SetThirdTarget();
        Invoke("GetArrow", 0.7f);
        SoundManage.Instance.PlaySingle(arrowClip);
    }

    void SetArrowTarget()
    {
        // Aims at the layer-13 point under the crosshair; if this ray misses, SetTarget is not
        // called for this shot.
        if (Physics.Raycast(crosshair.position, -crosshair.forward, out hit, dis, layer))
        {
            arrow.GetComponent<Arrow>().SetTarget(hit.point,false);
        }

        // A second ray on layer 9 picks the body the arrow will stick to, otherwise the scene
        // root.
        if (Physics.Raycast(crosshair.position, -crosshair.forward, out hit, dis, playerLayer))
        {
            arrow.GetComponent<Arrow>().SetParent(hit.transform);
        }
        else
        {
            arrow.GetComponent<Arrow>().SetParent(senceData.root);
        }
    }

    void SetThirdTarget()
    {
        arrow.GetComponent<Arrow>().SetTarget(senceData.spine2.position,false);
    }

    void GetArrow()
    {
        // Nocks a pooled arrow at w48/ArrowPos with zero local pose and marks the bow ready.
        arrow = pool.New(PublicWeaponData.WeaponID.Arrow_ID);
        arrow.parent = myTransform.FindChild("w48/ArrowPos");
        arrow.localPosition = Vector3.zero;
        arrow.localEulerAngles = Vector3.zero;
        shot = true;
    }

    public override void SetPool(BowTypePool pool)
    {
        // arrow stays null until this runs, so SetPool has to come before any input is handled.
        this.pool = pool;
        GetArrow();
    }

    void OnDisable()
    {
        // Cancels a pending GetArrow, so no arrow is nocked while the bow is disabled.
        CancelInvoke();
    }
}
