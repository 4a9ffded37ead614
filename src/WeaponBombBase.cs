/*
 * Detonates a land mine when a collider tagged Player, root, collision or PlayerExtra enters its
 * trigger. The handler sends the stand-to-attack message and deactivates the mine and its
 * children. It then pushes the player root and dynamic object, subtracts LandMine damage,
 * announces the life change, plays the particle at quality 200 or above, and plays the clip. Going
 * inactive runs OnDisable, which tells WeaponBombState to apply a delayed extra push.
 */
using UnityEngine;

public class WeaponBombBase : MonoBehaviour
{
    private Vector3 randomForce;
    private Transform myTransform;
    private float forceForRandom = 100.0f;
    private float explosionForce = 50000; // 爆炸力量
    private float radius = 10;
    private float damage;
    private PublicSenceData senceData;
    private PublicWeaponData weaponData;
    public AudioClip clip;
    public Renderer render;

    void Awake()
    {
        myTransform = transform;
    }

    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") || other.CompareTag("root") || other.CompareTag("collision") || other.CompareTag("PlayerExtra"))
        {
            DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0, null); // 一定要发送消息，否则会在cover状态中读取IsPlay.

            // Deactivating comes first, yet the rest of this handler still runs in the same call.
            MyUnactive(myTransform);

            PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.root, myTransform.position, 1.0f);
            PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.dynamicObject, myTransform.position, 2.0f);

            GetDamage();
            GameVar.ChangeLife(-damage);
            DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0, null);

            if ((int)GlobalInf.CurrentQuality >= 200)
            {
                weaponData.BombParticleInstance.transform.position = myTransform.position;
                weaponData.BombParticleInstance.Play();
            }
            HelpStand.instance.StandHandle(1f, null, 0);
            SoundManage.Instance.PlaySingle(clip, false);
        }
    }

    /// <summary>
    /// 获取伤害
    /// </summary>
    private void GetDamage()
    {
        damage = PublicWeaponData.GetWeaponDamage(PublicWeaponData.WeaponID.LandMine_id);
    }

    void OnDisable()
    {
        // This sets the flag on the WeaponBombState singleton; while that state executes, it
        // pushes the root again 0.1 s later. Instance() creates the singleton if none exists yet.
        WeaponBombState<Weapon>.Instance().ShouldAddForce = true;
    }

    private void AddPlayerForce()
    {
        PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.root, myTransform.position, 1);
        PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.dynamicObject, myTransform.position, 5.0f);
    }

    private void MyUnactive(Transform myTransfrom)
    {
        // Deactivates the mine and each direct child; deeper descendants are not touched here.
        myTransform.gameObject.active = false;
        for (int i = 0; i < myTransform.childCount; ++i)
        {
            myTransform.GetChild(i).gameObject.active = false;
        }
    }
}
