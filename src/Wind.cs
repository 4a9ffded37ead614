/*
 * Runs a tornado hazard. Once Update's timer passes 40 seconds, each frame it spawns the wind
 * once, drifts it across the arena, catches the player on trigger contact, spins and lifts them
 * for six seconds, and then throws them forward. It recycles the wind once it passes x 26 in
 * either direction or the unique skill starts. The flags genWind, isFirst and playerOnWind carry
 * the cycle between frames, and GameVar.playerInWind pauses the meteor schedule while the player
 * is caught. In weapon state the wind spawns at the player and stays put, and the throw also deals
 * the selected weapon's damage and restarts the cycle.
 */
using System;
using UnityEngine;

public class Wind : MonoBehaviour {
    private PublicSenceData senceData;
    private Transform root;
    private Transform player;
    private Transform myTransform;
    public const float duration = 40f;
    private const float rotateTime = 6f;
    private const float holdTime = 3f;
    public float timer;
    private float rotateTimer;

	public Transform wind;
	public Transform bound;
	private float rotateSpeed = 30f;
    private float targetSpeed = 70f;
    private float currentSpeed = 30f;
    private float force;
    private bool isFirst = true;
    private float[] windRangeZ = { 2.5f, 10.5f };
    private float[] windRangeX = { -25, 25 };
    private float moveSpeed = 5f;
    private float endPos = 26f;
    private float maxForce = 1.5f;
    private float minForce = -0.65f;
    private bool playerOnWind;
    private bool genWind;
    private float dir = 1f;
    public bool isWind = true;
    public bool inWeaponState = false;
    public PublicWeaponData weaponData;
    private UIManageScene sceneUIManage;
    private float damage;

	void Start () {
        // At quality below 200, a wind not flagged as isWind is removed before it caches anything.
        if ((int)GlobalInf.CurrentQuality < 200 && !isWind)
        {
            Destroy(this.gameObject);
            return;
        }
        if (senceData == null)
        {
            senceData = Camera.main.GetComponent<PublicSenceData>();
        }
        if (player == null)
        {
            player = senceData.player;
        }
		if(root == null)
        {
            root = senceData.root;
        }
		if(myTransform == null)
        {
            myTransform = transform;
        }
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        // Needs an object named UI Root carrying UIManageScene.
        sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
	}
	
	// Update is called once per frame
	void Update () {
        if (GameVar.UniqueSkillMode)
        {
            RecycleWind();
            return;
        }
        timer += Time.deltaTime;
        // The steps run in this order every frame; each one checks the flags itself and returns
        // early when its stage is not active.
        if(timer > duration)
        {
            GenWind();
            WindMove();
            RotateBoss();
            ThrowBoss();
            RecycleWind();
        }
	}
    void GenWind()
    {
        if(genWind)
        {
            return;
        }
        NGUITools.SetActive(wind.gameObject,true);
        // Choice 0 starts at x -25 moving right and choice 1 at x 25 moving left, both toward the
        // far edge.
        int choose = UnityEngine.Random.Range(0, 2);
        dir = choose > 0 ? -1 : 1;
        Vector3 pos = Vector3.zero;
        pos.x = windRangeX[choose];
        // z follows the player root, kept between 2.5 and 10.5.
        pos.z = Mathf.Clamp(senceData.root.position.z, windRangeZ[0], windRangeZ[1]);
        myTransform.position = pos;
        if (inWeaponState)
        {
            // The same offset goes to x and z and is pushed to a size of 0.7 to 1, so the wind
            // lands beside the player rather than on them.
            float deltaXZ = UnityEngine.Random.Range(-1f, 1f);
            if (deltaXZ < 0)
            {
                deltaXZ = Mathf.Clamp(deltaXZ, -1, -0.7f);
            }
            else if (deltaXZ > 0)
            {
                deltaXZ = Mathf.Clamp(deltaXZ, 0.7f, 1);
            }
            pos.x = senceData.player.position.x+deltaXZ;
            pos.z = senceData.player.position.z+deltaXZ;
            myTransform.position = pos;
        }
        genWind = true;
    }
    void WindMove()
    {
        if (playerOnWind)
        {
            return;
        }
        if (inWeaponState)
        {
            return;
        }
        // Moves along world x at 5 units per second while turning slowly; it stops once the player
        // is caught, and never moves in weapon state, where the wind stays at its spawn point.
        rotateSpeed = 5;
        myTransform.Translate(Vector3.right * dir * moveSpeed * Time.deltaTime, Space.World);
        myTransform.RotateAroundLocal(Vector3.up, rotateSpeed * Time.deltaTime);
    }

    void RotateInitial()
    {
        rotateSpeed = 2;
        currentSpeed = 2;
        rotateTimer = 0;
        // Parenting carries the player along with the wind's spin; ThrowBoss or RecycleWind undoes
        // it.
        player.parent = myTransform;
        if (inWeaponState)
        {
            Vector3 localPosition = player.localPosition;
            // The integer overload returns -1 or 0, so after the clamp x and z are each -1 or
            // -0.7.
            localPosition.x = UnityEngine.Random.Range(-1, 1);
            if (localPosition.x <= 0)
            {
                localPosition.x = Mathf.Clamp(localPosition.x, -1, -0.7f);
            }
            else if (localPosition.x > 0)
            {
                localPosition.x = Mathf.Clamp(localPosition.x, 0.7f, 1);
            }
            localPosition.z = UnityEngine.Random.Range(-1, 1);
            if (localPosition.z <= 0)
            {
                localPosition.z = Mathf.Clamp(localPosition.z, -1, -0.7f);
            }
            else if(localPosition.z>0)
            {
                localPosition.z = Mathf.Clamp(localPosition.z, 0.7f, 1);
            }
            player.localPosition = localPosition;
        }
        wind.GetComponent<Animation>().wrapMode = WrapMode.Loop;
        wind.GetComponent<Animation>().Play();
        NGUITools.SetActive(bound.gameObject,true);
		// While this is set, MeteoriteManage keeps its timer at zero.
		GameVar.playerInWind = true;
    }
    void RotateBoss()
    {
        if (!playerOnWind)
        {
            return;
        }
        // On the first frame of capture, counts the tornado and sets up the spin.
        if (isFirst)
        {
			GameVar.UpdateTornadoCount(1);
            RotateInitial();
            isFirst = false;
        }
        rotateTimer += Time.deltaTime;
        if (rotateTimer > rotateTime)
        {
            return;
        }
        // For the first three seconds the random lift can be as low as -0.4, afterwards at least
        // 0.1, with 1.5 as the top, so the player bobs and then rises.
        if(rotateTimer<holdTime)
        {
            minForce = -0.4f;
        }
        else
        {
            minForce = 0.1f;
        }
        // SmoothDamp eases the spin toward 70, with currentSpeed as its velocity state, which
        // RotateInitial resets to 2.
        rotateSpeed = Mathf.SmoothDamp(rotateSpeed, targetSpeed, ref currentSpeed, rotateTime);
        if (DispatchMessage.Instance() != null)
        {
            DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0, null);
        }
        force = UnityEngine.Random.Range(minForce, maxForce);
        root.rigidbody.AddForce(Vector3.up * force, ForceMode.VelocityChange);
        myTransform.RotateAroundLocal(Vector3.up, rotateSpeed * Time.deltaTime);

    }
    void ThrowBoss()
    {
        // Acts only once the six-second spin is over and the player is still caught.
        if (rotateTimer < rotateTime)
        {
            return;
        }
        if (!playerOnWind)
        {
            return;
        }
        player.parent = null;
        // A velocity change of 200 forward flings the player out.
        root.rigidbody.AddForce(Vector3.forward * 200, ForceMode.VelocityChange);
        playerOnWind = false;
        GameVar.playerInWind = false;
        HelpStand.instance.StandHandle(1f, null, 0);
        if (inWeaponState)
        {
            // The weapon-state wind never drifts to the recycle edge, so the cycle restarts here
            // instead.
            timer = 0;
            genWind = false;
            isFirst = true;
            NGUITools.SetActive(wind.gameObject, false);
            NGUITools.SetActive(bound.gameObject, false);
            if ((int)GlobalInf.CurrentQuality >= 200)
            {
                GameObject jam = senceData.GetJamEff();
                jam.transform.parent = senceData.root;
                jam.transform.localPosition = Vector3.zero;
                jam.transform.LookAt(Camera.main.transform);
                jam.GetComponent<ParticleSystem>().Play(true);
            }
            GetDamage();
            GameVar.ChangeLife(-damage);   
			sceneUIManage.ShowComboCount(1);
			DispatchMessage.Instance().MessageDispatch(1,2,Message.LIFE_IS_CHANGE,0,null);
            senceData.gunShake.Play("GunScreenShake");
            sceneUIManage.ShowDamage(senceData.root,(int)damage,false);
        }
    }
    void RecycleWind()
    {
        // Triggers outside ±26 or during the unique skill; Update calls this every frame in that
        // mode, so the wind stays hidden.
        if (myTransform.position.x > endPos||myTransform.position.x<-endPos||GameVar.UniqueSkillMode)
        {
            if (inWeaponState)
            {
                DispatchMessage.Instance().MessageDispatch(1, 1, Message.TO_NULL_WEAPON, 0, null);
            }
            timer = 0;
            genWind = false;
            isFirst = true;
            if (playerOnWind)
            {
                // Releases the player only if still parented to the wind, leaving any other parent
                // in place.
                if (player.parent == myTransform)
                {
                    player.parent = null;
                }
                playerOnWind = false;
                GameVar.playerInWind = false;
            }
            // Parks the visual far off before hiding it.
            wind.position = new Vector3(1000, 1000, 0);
            NGUITools.SetActive(wind.gameObject, false);
            NGUITools.SetActive(bound.gameObject, false);
        }
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("root")|| other.CompareTag("collision"))
        {
            // Any collider tagged root or collision marks the player as caught, which stops
            // WindMove and lets RotateBoss start.
            playerOnWind = true;
        }
    }
    private void GetDamage()
    {
        // Damage comes from the weapon currently selected in the shared weapon data.
        damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
    }
}
