/*
 * Handles the hit of an aircraft bomb. On any collision it plays a sound and, at quality 200 or
 * above, an explosion particle. It messages the boss, applies explosion forces, subtracts the
 * weapon's damage from life, notifies the UI, shakes the camera and deactivates itself.
 */
using UnityEngine;

public class PlaneBomb : MonoBehaviour
{
    PublicWeaponData weaponData;

    Transform myTrans;

    GameObject bomb;

    PublicSenceData senceData;

    float damage;

    float power = 100;

    public AudioClip clip;

    public Renderer render;       

    void Awake()
    {
        myTrans = transform;
    }

    void Start()
    {
        weaponData = Camera.main.GetComponent<PublicWeaponData>();

        senceData = Camera.main.GetComponent<PublicSenceData>();

        if((int)GlobalInf.CurrentQuality >= 200)
        {
            // The shared particle is fetched only at quality 200 or above, and the collision
            // handler uses it only under the same check.
            bomb = weaponData.BombParticleInstance.gameObject;
            NGUITools.SetActive(bomb, false);
        }
       
    }

    void OnCollisionEnter(Collision collision)
    {
        {
            SoundManage.Instance.PlayOneShot(clip);

            if((int)GlobalInf.CurrentQuality >= 200)
            {
                NGUITools.SetActive(bomb, true);
                bomb.transform.position = myTrans.position;
                bomb.GetComponent<ParticleSystem>().Play();
            }
                       
            DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_boss, Message.Stand_To_InAttack, 0, null);

            GlobalCameraManage.Instance.cameraFollow = true;

            PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.root, myTrans.position, 0.2f);

            senceData.root.rigidbody.AddForce(Vector3.up * 5, ForceMode.VelocityChange);

            PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.dynamicObject, myTrans.position,10);

            HelpStand.instance.StandHandle(1f, null, 0);

            GetDamage();
            
            GameVar.ChangeLife(-damage);

            DispatchMessage.Instance().MessageDispatch((int)EntityName.m_weapon, (int)EntityName.m_uimanage, Message.LIFE_IS_CHANGE, 0, null);

            NewCameraShake.shakeCamera();

            NGUITools.SetActive(myTrans.gameObject, false);
        }        
    }

    void GetDamage()
    {
        // Damage is read again on each hit, so a change to the weapon's damage value affects the
        // next bomb.
        damage = PublicWeaponData.GetWeaponDamage(PublicWeaponData.WeaponID.AircraftBombed_ID);
    }
}
