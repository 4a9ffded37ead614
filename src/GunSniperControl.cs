/*
 * Drives a sniper in two operating modes. In Commond mode it makes its rigidbody non-kinematic and
 * uses the inherited Attack. In First_Person mode it freezes the rigidbody and fires by touch:
 * pressing shows the scope and releasing fires one pooled rocket. The rocket is aimed by
 * raycasting through the crosshair's screen point. The sniperShot flag links the touch phases, so
 * a release only fires after a press was seen while idle.
 */
using UnityEngine;

public class GunSniperControl : GunControlBase {
    private PublicSenceData senceData;
    private PublicWeaponData childWeaponData;
    public UnityEngine.Renderer render;
    /// <summary>
    /// True while idle (not aiming). A touch Began clears it and shows the scope, and the matching
    /// Ended fires and sets it again.
    /// </summary>
    private bool sniperShot = true;

    private void Awake()
    {
        myTransform = base.transform;
        fireRate = 0.5f;
        timer = fireRate;
        implus = 30f;
        damage = 2;
        rocketPool = AKRocketPool.Instance();
        // Looked up in Awake rather than Start, so the scene and weapon data are ready before the
        // first Update.
        this.childWeaponData = Camera.main.GetComponent<PublicWeaponData>();
        this.senceData = Camera.main.GetComponent<PublicSenceData>();
    }

    private void Start()
    {
        base.Start();
    }

    private void Update()
    {
        // No attack at all while a UI state is active, in either mode.
        if (DetectUIState.inUIState)
        {
            return;
        }
        Attack(this.senceData.spine);
    }

    private void OnEnable()
    {
        Rocket.SetDamage(damage);
    }

    private void SetArrowTarget()
    {
        if (Physics.Raycast(Camera.main.ScreenPointToRay(this.uiManage.ShotStarScreenPos), out hit, dis, layer))
        {
            rocketInstance.GetComponent<Rocket>().SetTarget(hit.point, false);
        }
        if (Physics.Raycast(Camera.main.ScreenPointToRay(this.uiManage.ShotStarScreenPos), out hit, dis, playerLayer))
        {
            rocketInstance.GetComponent<Rocket>().SetParent(hit.transform);
        }
        else
        {
            rocketInstance.GetComponent<Rocket>().SetParent(this.senceData.root);
        }
    }

    public override void Attack(UnityEngine.Transform target)
    {

        Rocket.SetDamage(damage);
        // Commond mode hides the scope and hands the rigidbody back to physics before the
        // inherited attack.
        if (WeaponVar.operateMode==WeaponOperateMode.Commond)
        {

            this.uiManage.ShowSniperAim(false);
            if (base.transform.rigidbody.isKinematic)
            {
                base.transform.rigidbody.isKinematic = false;
            }
            base.Attack(target);
        }
        else if (WeaponVar.operateMode==WeaponOperateMode.First_Person)
        {
            
            // First-person mode holds the gun still by making its rigidbody kinematic.
            if (!base.transform.rigidbody.isKinematic)
            {
                base.transform.rigidbody.isKinematic = true;
            }
            this.SniperFirstPersonShot();
        }
    }

    private void SniperFirstPersonShot()
    {
        // While idle, every frame hides the muzzle flash (at quality 200 or above) and closes the
        // crosshair star.
        if (this.sniperShot)
        {
            if ((int)GlobalInf.CurrentQuality >= 200 && muzzleFlash != null)
            {
                NGUITools.SetActive(muzzleFlash.gameObject, false);
            }
            if (uiManage != null)
            {
                uiManage.CloseShotStar();
            }
        }
        if (Input.touchCount > 0)
        {
            // Only the first touch is read, and only its Began and Ended phases matter.
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                if (this.sniperShot)
                {
                    this.senceData.guideMagScp.SetGuide(WeaponOperateMode.First_Person, this.childWeaponData.selectWeapon);
                    this.uiManage.ShowSniperAim(true);
                    this.sniperShot = false;
                    NGUITools.SetActive(this.uiManage.gunShotFlag, false);
                }
            }
            else if (touch.phase == TouchPhase.Ended && !this.sniperShot)
            {
                // Fires before sniperShot is set back to true, so each press-release pair gives
                // one shot.
                this.SniperShot();
                this.sniperShot = true;
                this.uiManage.ShowSniperAim(false);
                NGUITools.SetActive(this.uiManage.gunShotFlag, true);
                SoundManage.Instance.PlayLongClip(base.clip, base.loop);
                if (HelpStand.instance != null)
                {
                    HelpStand.instance.StandHandle(1f, null, 0);
                }
            }
        }
    }

    private void SniperShot()
    {
        this.timer =0f;
        // The rocket is taken from the pool before the raycast, so a miss returns with it fetched
        // but not activated.
        rocketInstance = rocketPool.New().GetRocket();
        int layerMask = 8192;
        if(!Physics.Raycast(Camera.main.ScreenPointToRay(this.uiManage.ShotStarScreenPos), out hit, 100f, layerMask))
        {
            return;
        }
        RaycastHit maskHit;
        // A second ray uses mask 512, the same value as Rocket's playerLayer (1<<9). If it hits,
        // that hit replaces the first one as the aim point and the crosshair turns red. Otherwise
        // the crosshair turns green.
        if (Physics.Raycast(Camera.main.ScreenPointToRay(this.uiManage.ShotStarScreenPos), out maskHit, 100f,512))
        {
            hit = maskHit;
            this.uiManage.SetShotStarColor(Color.red);
        }
        else
        {
            this.uiManage.SetShotStarColor(Color.green);
        }
        Vector3 direction = hit.point - this.rocketPos.position;
        direction.Normalize();
        // Position and orientation must be set before SetArrowTarget, because Rocket.SetTarget
        // computes its direction from the current position and the return stage moves along
        // -forward.
        this.rocketInstance.position = this.rocketPos.position;
        this.rocketInstance.LookAt(hit.point);
        NGUITools.SetActive(this.rocketInstance.gameObject, true);
        if ((int)GlobalInf.CurrentQuality >= 200 && this.muzzleFlash != null)
        {
            NGUITools.SetActive(this.muzzleFlash.gameObject, true);
        }
        if (this.gunAnimation != null)
        {
            this.gunAnimation.Play();
        }
        if (this.uiManage != null)
        {
            this.uiManage.SetShotStarMode();
        }
        // Uses the inherited dis and layer mask to give the rocket its target. It then parents it
        // to whatever the playerLayer ray hits, or to the scene root when that ray misses.
        this.SetArrowTarget();
    }
}
