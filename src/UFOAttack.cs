/*
 * Trigger on the UFO that seizes the player. On the first contact per enable with a Player,
 * collision or PlayerExtra collider, it applies damage from the selected weapon and may add a
 * random impulse. It sends stand-to-attack and life-changed messages, shows the damage label and
 * parents the player to the UFO. While attack is set, FixedUpdate lifts the ragdoll root until
 * UFOControl.finishFirstStage. It then pushes the root down, asks HelpStand to stand and unparents
 * the player. OnEnable resets the flags so each activation can catch once.
 */
using UnityEngine;

public class UFOAttack : MonoBehaviour 
{
    float damage;  
    PublicSenceData senceData;
    PublicWeaponData weaponData;
    UIManageScene sceneUIManage;

    public UFOControl ufoControl;

    /// <summary>
    /// One catch per enable; OnEnable resets it.
    /// </summary>
    bool first = true;
    bool attack;
    Vector3 randomForce;
    float forceForRandom = 5;

	void Start () 
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        sceneUIManage = GameObject.Find("UI Root").GetComponent<UIManageScene>();
	}

    void Update()
    {
        if (attack && ufoControl.finishFirstStage)
        {
            // Unparents the player every frame once the first stage ends, alongside the one-time
            // release in FixedUpdate.
            senceData.player.parent = null;
        }    
    }

    void OnTriggerEnter(Collider other)
    {
        //碰撞到人物
        if(other.CompareTag("Player")||other.CompareTag("collision")|| other.CompareTag("PlayerExtra"))
        {
            if(first)
            {
                first = false;
                DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0, null);
                // The impulse goes only when the touching collider has a rigidbody, and it is
                // applied to senceData's bodies, not to that collider's.
                if (other.rigidbody)
                {
                    AddPlayerForce();
                }
                //承受伤害
                GetDamage();
                GameVar.ChangeLife(-damage);
                attack = true;
                sceneUIManage.ShowDamage(other.transform, (int)damage, true);
                //更新UI
                DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0, null);
                senceData.player.parent = transform;
                // Snaps the player to the UFO's local x and y origin while keeping its own z.
                senceData.player.localPosition = new Vector3(0, 0, senceData.player.localPosition.z);             
            }                 
        }
    }

    void FixedUpdate()
    {
        if (attack)
        {
            if (!ufoControl.finishFirstStage)
            {
                // Pushes the root up by 550 on each physics step, in the default Force mode, until
                // the first stage ends.
                senceData.root.rigidbody.AddForce(Vector3.up * 550);
            }
            else
            {
                // VelocityChange ignores mass; this single downward push ends the attack.
                senceData.root.rigidbody.AddForce(Vector3.down * 200, ForceMode.VelocityChange);
                HelpStand.instance.StandHandle(1f, null, 0);
                senceData.player.parent = null;
                attack = false;
            }       
        }
    }

    void OnEnable()
    {
        first = true;
        attack = false;
    }

    void GetDamage()
    {
        damage = PublicWeaponData.GetWeaponDamage(weaponData.selectWeapon);
    }

    void AddPlayerForce()
    {
        // Each axis is drawn from -5 to 5, except z, which runs from -5 to 0; the same vector is
        // applied to all five bodies.
        randomForce = new Vector3(Random.Range(-forceForRandom, forceForRandom), Random.Range(-forceForRandom, forceForRandom), Random.Range(-forceForRandom, 0));
        senceData.root.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.l_thigh.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.r_thigh.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.l_hand.rigidbody.AddForce(randomForce, ForceMode.Impulse);
        senceData.r_foot.rigidbody.AddForce(randomForce, ForceMode.Impulse);                         
    }
}
