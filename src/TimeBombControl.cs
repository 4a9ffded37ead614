/*
 * Gives each bomb its own countdown; after 5 seconds it starts a coroutine that sends the
 * stand-to-attack message and waits one frame. The coroutine then pushes the player root and the
 * dynamic object and returns the bomb to WeaponTimeBombState's TimeBombPool. It plays the particle
 * at quality 200 or above, subtracts the TimeBomb damage from life, announces the life change, and
 * plays the clip with a camera shake.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 定时炸弹控制. 对特定某个位置，实施定时炸弹.
/// </summary>
public class TimeBombControl : MonoBehaviour
{
    private Transform myTransform;
    /// <summary>
    /// Unlike CBombControl's shared static timer, this timer belongs to each bomb; Start and
    /// OnDisable both zero it, so a bomb reused from the pool starts its 5 s afresh.
    /// </summary>
    private float timer = 0.0f;
    private float bombTimer = 5.0f;

    private bool shouldAddForce = false;
    private float myTimer = 0.0f;

    private Vector3 randomForce;
    private float forceForRandom = 100.0f;
    private float explosionForce = 100000; // 爆炸力量
    private float radius;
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
        timer = 0.0f;

        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= bombTimer)
        {
            if (ExecuteEnter.Instance.GetCurrentState() is PlayerStandUpState<Player>)
            {
                // While the player is in the stand-up state, detonation is postponed by pulling
                // the timer back 0.5 s. At 5.02 s it becomes 4.52 s, so another attempt comes
                // about half a second later.
                timer = timer - 0.5f;
                return;
            }

            // The timer is zeroed before the coroutine starts so later frames do not launch a
            // second detonation.
            timer = 0.0f;
            StartCoroutine(WaitReadyForTimeBomb());
        }
    }

    void OnDisable()
    {
        timer = 0.0f;
    }

    private void AddPlayerForce()
    {
        senceData.root.GetComponent<Rigidbody>().AddExplosionForce(explosionForce, myTransform.position, radius);
    }

    IEnumerator WaitReadyForTimeBomb()
    {
        DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0, null); // 一定要发送消息，否则会在cover状态中读取IsPlay.
        yield return null;

        PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.root, myTransform.position, (float)0.7);
        PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.dynamicObject, myTransform.position, 5.0f);

        myTransform.parent = null;
        // Wrapping the bomb in ObjectPoolTimeBombItem detaches it, deactivates it and its direct
        // children, zeroes a non-kinematic Rigidbody's velocity and decrements TimeBomeCount
        // before the pool stores it.
        WeaponTimeBombState<Weapon>.Instance().TimeBombPool.Store(new ObjectPoolTimeBombItem(myTransform));

        HelpStand.instance.StandHandle(10f, null, 0);

        if ((int)GlobalInf.CurrentQuality >= 200)
        {
            weaponData.BombParticleInstance.transform.position = myTransform.position;
            weaponData.BombParticleInstance.Play();
        }

        GetDamage();
        GameVar.ChangeLife(-damage);
        DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0, null);

        SoundManage.Instance.PlaySingle(clip, false);
        NewCameraShake.shakeCamera();
    }

    /// <summary>
    /// 获取伤害
    /// </summary>
    private void GetDamage()
    {
        damage = PublicWeaponData.GetWeaponDamage(PublicWeaponData.WeaponID.TimeBomb_id);
    }
}
