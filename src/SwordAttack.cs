/*
 * Handles hits from a weapon collider and turns them into life loss, feedback and physics pushes.
 * OnTriggerEnter and OnTriggerStay react to colliders tagged "collision" or "root" and share
 * preTime, so a hit registers at most once per 0.5 seconds. On a hit they play the shake
 * animation, show damage and combo numbers, send To_Smooth_Attack and set the attack flag on
 * WeaponSwordState. They also push bodies, show a blood or crush effect depending on the selected
 * weapon, play the hit clip and set attack. Update checks attack in 0.2 second ticks, charges the
 * weapon's damage against GameVar life, broadcasts LIFE_IS_CHANGE and clears the flag. Awake
 * records swordReal's local pose, and OnDisable puts it back.
 */
using UnityEngine;

public class SwordAttack : MonoBehaviour
{
    int forceForRandom = 20;
    int attackForce = 30;
    private float swordDamage;
    private Vector3 randomForce;
    private Transform myTransform;
    private bool attack;
    public Transform swordReal;
    /// <summary>
    /// Rest pose of swordReal, captured in Awake and written back in OnDisable.
    /// </summary>
    private Vector3 localPos;
    public Vector3 LocalPos
    {
        get { return localPos; }
    }
    private Quaternion localRot;
    public Quaternion LocalRot
    {
        get { return localRot; }
    }
    private PublicSenceData senceData;
    private PublicWeaponData weaponData;
    [SerializeField]
    private Transform sword;
    [SerializeField]
    private Transform swordBody;

    private UIManageScene sceneUIManage;

    public GameObject crushPre;
    private GameObject crushIns;

    public AudioClip clip;
    public AudioClip rollClip;

    public Renderer[] renders; 
	/// <summary>
	/// Accumulates frame time for Update's 0.2 second damage ticks. Starting at 0.1 makes the first
	/// tick come about 0.1 seconds after the object starts, not 0.2.
	/// </summary>
	private float timer = 0.1f;
    /// <summary>
    /// Time.time of the last registered hit. Both trigger handlers need more than 0.5 seconds since
    /// this value, so Enter and Stay share one cooldown.
    /// </summary>
    private float preTime;
    /// <summary>
    /// Speed change, in velocity units, given to the root along the sword's direction of motion
    /// when the hit object has a rigidbody.
    /// </summary>
    private float force = 3f;
    void Awake()
    {
        // Awake runs before Start and before any frame moves swordReal, so this captures its
        // untouched pose.
        localPos = swordReal.localPosition;
        localRot = swordReal.localRotation;
    }
    // Use this for initialization
    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
        myTransform = transform;
        // Damage stays 1 until GetDamage reads the selected weapon's value.
        swordDamage = 1;
        attack = false;

        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        // The crush effect object is created only at Medium quality or better with Board selected.
        // It is made once, hidden, and then toggled and restarted for each hit rather than
        // instantiated per hit. The uses of crushIns below sit behind the same quality check.
        if (GlobalInf.CurrentQuality >= Quality.Medium && weaponData.selectWeapon == PublicWeaponData.WeaponID.Board_ID)
        {
            crushIns = Instantiate(crushPre) as GameObject;
            NGUITools.SetActive(crushIns, false);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Only the first touch is read. Sliding more than 2 pixels this frame, or any touch while
        // Chainsaw is selected, plays the rolling sound.
        if (Input.touchCount > 0)
        {
            Touch myTouch = Input.GetTouch(0);
            senceData.guideMagScp.SetGuide(WeaponVar.operateMode, weaponData.selectWeapon);
            if (myTouch.deltaPosition.magnitude > 2 ||weaponData.selectWeapon == PublicWeaponData.WeaponID.Chainsaw_ID)
            {
                // While the hit clip is still playing, the method returns here. This also skips
                // the damage tick below for this frame, and the tick resumes on a frame without
                // such a touch or after the clip ends.
                if (SoundManage.Instance.myAudio.isPlaying && SoundManage.Instance.myAudio.clip == clip)
                {
                    return;
                }
                SoundManage.Instance.PlaySingle(rollClip);
            }
        }
        // Example: with timer reset to 0 at 60 frames per second, the tick fires on the 13th frame
        // (13 x 0.0167 ≈ 0.217 > 0.2). A hit flagged at any moment in that window is charged at
        // most about 0.2 seconds later, and at most once per window.
        timer += Time.deltaTime;
        if (timer > 0.2f)
        {
            if (attack)
            {
                // Damage is refreshed here because the trigger handlers refresh it only on some
                // paths, so the life change always uses the currently selected weapon's value.
                GetDamage();
                GameVar.ChangeLife(-swordDamage);
                DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0, null);
                attack = false;
                // Removes the root's z velocity so hit pushes keep it in the x-y plane. This is
                // skipped while the body is kinematic, since physics does not drive its velocity
                // then.
                if (!senceData.root.rigidbody.isKinematic)
                {
                    Vector3 temp = senceData.root.rigidbody.velocity;
                    temp.z = 0;
                    senceData.root.rigidbody.velocity = temp;
                }
            }
            timer = 0;
        }
    }
    private void GetDamage()
    {
        swordDamage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
    }
    void OnDisable()
    {
        // Puts the weapon model back in its rest pose so the next enable starts from it, and stops
        // the sword body.
        swordReal.localPosition = localPos;
        swordReal.localRotation = localRot;
        sword.rigidbody.velocity = Vector3.zero;
        // OnDisable can run before Start has filled weaponData, so it is fetched here on demand.
        if (weaponData == null)
        {
            weaponData = Camera.main.GetComponent<PublicWeaponData>();
        }
        if(weaponData.selectWeapon == PublicWeaponData.WeaponID.Board_ID)
        {
            // Hiding the crush effect is delayed one second through CloseParticle, so a playing
            // effect is not cut off the moment the component is disabled.
            Invoke("CloseParticle", 1);
        }
        if (weaponData.selectWeapon != PublicWeaponData.WeaponID.Board_ID)
        {
            swordBody.rigidbody.velocity = Vector3.zero;
        }
    }
    private void RestoreLocalPos()
    {
        swordReal.localPosition = localPos;
        swordReal.localRotation = localRot;
    }
    void OnTriggerEnter(Collider other)
    {
        // Cooldown: a contact 0.3 seconds after the last hit is ignored, while one 0.6 seconds
        // after it registers.
        if (Time.time - preTime > 0.5f)
        {
            if (other.CompareTag("collision") || other.CompareTag("root"))
            {
                // If the other collider has a rigidbody, both bodies are pushed. If it has none,
                // only the root is pushed, downward along the weapon's up axis.
                if (other.rigidbody)
                {
                    preTime = Time.time;
                    senceData.gunShake.Play("GunShake");
                    if (GlobalInf.CurrentQuality >= Quality.Medium)
                    {
                        // At lower quality, neither the damage refresh nor the damage number
                        // happens on this path.
                        GetDamage();

                        sceneUIManage.ShowDamage(other.transform, (int)swordDamage, false);
                        sceneUIManage.ShowComboCount(1);
                    }

                    DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_boss, Message.To_Smooth_Attack, 0, null);
                    WeaponSwordState<Weapon>.Instance().SetAttackFlag(true);
                    
                   
                    if (weaponData.selectWeapon != PublicWeaponData.WeaponID.Board_ID)
                    {
                        // Pushes the root along the sword's direction of motion with a speed
                        // change of force (3), with z removed, and knocks the hit body along -up
                        // with a speed change of 10. A sword at rest gives a zero vector here, so
                        // the root gets no push.
                        Vector3 addForceVec = sword.rigidbody.velocity.normalized * force;
                        addForceVec.z = 0;
                        senceData.root.rigidbody.AddForce(addForceVec, ForceMode.VelocityChange);
                        other.rigidbody.AddForce(-myTransform.up * 10, ForceMode.VelocityChange);

                        ShowBlood();
                    }
                    if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Board_ID)
                    {
                        if (GlobalInf.CurrentQuality >= Quality.Medium)
                        {
                            // Activating, stopping and then playing restarts the single reused
                            // particle system at the new spot instead of letting an earlier burst
                            // continue.
                            NGUITools.SetActive(crushIns, true);
                            crushIns.GetComponent<ParticleSystem>().Stop();
                            if (other.CompareTag("PlayerExtra"))
                            {
                                crushIns.transform.position = senceData.root.position;
                            }
                            else
                            {
                                crushIns.transform.position = other.transform.position;
                            }
                            crushIns.GetComponent<ParticleSystem>().Play();
                        }
                        // Board hits give the root a velocity change of one unit on every axis.
                        senceData.root.rigidbody.AddForce(Vector3.one, ForceMode.VelocityChange);
                    }
                }
                else
                {
                    preTime = Time.time;
                    senceData.gunShake.Play("GunShake");
                    // Uses the cached swordDamage without refreshing it, so this shows 1 until
                    // GetDamage has run at least once.
                    sceneUIManage.ShowDamage(other.transform, (int)swordDamage, false);
                    sceneUIManage.ShowComboCount(1);
                    if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Board_ID)
                    {
                        if (GlobalInf.CurrentQuality >= Quality.Medium)
                        {
                            NGUITools.SetActive(crushIns, true);
                            crushIns.GetComponent<ParticleSystem>().Stop();
                            crushIns.transform.position = senceData.root.position;
                            crushIns.GetComponent<ParticleSystem>().Play();
                        }
                        senceData.root.rigidbody.AddForce(Vector3.one, ForceMode.VelocityChange);
                    }
                    else
                    {
                        ShowBlood();
                    }

                    DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_boss, Message.To_Smooth_Attack, 0, null);
                    WeaponSwordState<Weapon>.Instance().SetAttackFlag(true);

                    // With no rigidbody on the other collider, the downward push of 10 along -up
                    // goes to the root instead.
                    senceData.root.rigidbody.AddForce(-myTransform.up * 10, ForceMode.VelocityChange);
                }
                SoundManage.Instance.PlaySingle(clip);
                // Marks a pending hit for Update to charge against life. It also blocks
                // OnTriggerStay until Update clears it.
                attack = true;
            }
        }
    }
    void OnTriggerStay(Collider other)
    {
        // A hit still waiting for Update to charge it suppresses further hits from a continued
        // overlap.
        if (attack)
        {
            return;
        }
        // Handles a collider that stays inside the same way OnTriggerEnter handles a new one. An
        // object held against the weapon is hit again each time the 0.5 second cooldown has run
        // out and the previous hit has been charged. Unlike OnTriggerEnter, this never refreshes
        // swordDamage and shows the combo count at every quality.
        if (Time.time - preTime > 0.5f)
        {
            if (other.CompareTag("collision") || other.CompareTag("root"))
            {
                if (other.rigidbody)
                {
                    preTime = Time.time;
                    senceData.gunShake.Play("GunShake");
                    if (GlobalInf.CurrentQuality >= Quality.Medium)
                    {
                        sceneUIManage.ShowDamage(other.transform, (int)swordDamage, false);
                    }
                    sceneUIManage.ShowComboCount(1);

                    DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_boss, Message.To_Smooth_Attack, 0, null);
                    WeaponSwordState<Weapon>.Instance().SetAttackFlag(true);


                    if (weaponData.selectWeapon != PublicWeaponData.WeaponID.Board_ID)
                    {
                        Vector3 addForceVec = sword.rigidbody.velocity.normalized * force;
                        addForceVec.z = 0;
                        senceData.root.rigidbody.AddForce(addForceVec, ForceMode.VelocityChange);
                        other.rigidbody.AddForce(-myTransform.up * 10, ForceMode.VelocityChange);

                        ShowBlood();
                    }
                    if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Board_ID)
                    {
                        if (GlobalInf.CurrentQuality >= Quality.Medium)
                        {
                            NGUITools.SetActive(crushIns, true);
                            crushIns.GetComponent<ParticleSystem>().Stop();
                            if (other.CompareTag("PlayerExtra"))
                            {
                                crushIns.transform.position = senceData.root.position;
                            }
                            else
                            {
                                crushIns.transform.position = other.transform.position;
                            }
                            crushIns.GetComponent<ParticleSystem>().Play();
                        }
                        senceData.root.rigidbody.AddForce(Vector3.one, ForceMode.VelocityChange);
                    }
                }
                else
                {
                    preTime = Time.time;
                    senceData.gunShake.Play("GunShake");
                    sceneUIManage.ShowDamage(other.transform, (int)swordDamage, false);
                    sceneUIManage.ShowComboCount(1);
                    if (weaponData.selectWeapon == PublicWeaponData.WeaponID.Board_ID)
                    {
                        if (GlobalInf.CurrentQuality >= Quality.Medium)
                        {
                            NGUITools.SetActive(crushIns, true);
                            crushIns.GetComponent<ParticleSystem>().Stop();
                            crushIns.transform.position = senceData.root.position;
                            crushIns.GetComponent<ParticleSystem>().Play();
                        }
                        senceData.root.rigidbody.AddForce(Vector3.one, ForceMode.VelocityChange);
                    }
                    else
                    {
                        ShowBlood();
                    }

                    DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_boss, Message.To_Smooth_Attack, 0, null);
                    WeaponSwordState<Weapon>.Instance().SetAttackFlag(true);

                    senceData.root.rigidbody.AddForce(-myTransform.up * 10, ForceMode.VelocityChange);
                }
                SoundManage.Instance.PlaySingle(clip);
                attack = true;
            }
        }
    }
    /// <summary>
    /// Invoked one second after OnDisable when Board is selected. The quality check matches the one
    /// under which crushIns was created.
    /// </summary>
    private void CloseParticle()
    {
        if (GlobalInf.CurrentQuality >= Quality.Medium)
        {
            NGUITools.SetActive(crushIns, false);
        }
    }
    private void AddPlayerForce()
    {
        PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.root, myTransform.position, 0.02f);
    }
    /// <summary>
    /// At Medium quality or better, takes an effect from senceData, attaches it to the root at its
    /// origin, turns it toward the main camera and plays it. Lower quality shows nothing.
    /// </summary>
    private void ShowBlood()
    {
        if (GlobalInf.CurrentQuality >= Quality.Medium)
        {
            GameObject eff = senceData.GetJamEff();
            eff.transform.parent = senceData.root;
            eff.transform.localPosition = Vector3.zero;
            eff.transform.LookAt(Camera.main.transform);
            eff.GetComponent<ParticleSystem>().Play();
        }
    }
}
