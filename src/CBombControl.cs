/*
 * Counts a shared static timer up each frame and, once it reaches 4 seconds, runs the detonation
 * coroutine. Awake stores the object as the static Instance, and Start registers it so
 * ClearStaticReference can null it. The coroutine sends the stand-to-attack message and waits one
 * frame. It then plays the clip, pushes the player root and the dynamic object, and hands the bomb
 * back to PublicWeaponData. At quality 200 or more it plays the shared bomb particle. Finally it
 * subtracts the C4 damage from life, announces the life change and shakes the camera.
 */
using UnityEngine;
using System.Collections;


public class CBombControl : MonoBehaviour, IClearInterface
{
    private Camera _camera;
    private float bombTime = 4.0f; // 延迟时间
    /// <summary>
    /// The timer is static, so every instance shares one countdown, and other code can read or
    /// reset it through Timer.
    /// </summary>
    private static float timer = 0.0f;
    private float explosionForce = 10000;
    private float radius = 10;

    private Transform myTransform;
    private float damage;
    private PublicSenceData senceData;
    private PublicWeaponData weaponData;
    public AudioClip clip;
    public Renderer render;

    private static CBombControl instance = null;
    public static CBombControl Instance
    {
        get
        {
            return instance;
        }
    }

    public static float Timer
    {
        get
        {
            return timer;
        }

        set
        {
            timer = value;
        }
    }

    private bool isFirst = true;
    void Awake()
    {
        myTransform = transform;
        instance = this;
    }

    void Start()
    {
        senceData = Camera.main.GetComponent<PublicSenceData>();
        weaponData = Camera.main.GetComponent<PublicWeaponData>();
        SwitchToSelectSceneMag.Instance.RegisterStaticReference((IClearInterface)instance);
        _camera = Camera.mainCamera;
    }

    public void ClearStaticReference()
    {
        instance = null;
    }

    void Update()
    {
        timer += Time.deltaTime;

        if (timer >= bombTime)
        {
            // While the player is in the stand-up state, the timer is pulled back by 0.8 s instead
            // of detonating. At 4.01 s it drops to 3.21 s, so detonation is retried about 0.8 s
            // later rather than on the next frame.
            if (ExecuteEnter.Instance.GetCurrentState() is PlayerStandUpState<Player>)
            {
                timer = timer - 0.8f;
                return;
            }

            // The timer is reset before the coroutine starts so the following frames do not start
            // a second detonation.
            timer = 0.0f;
            StartCoroutine(WaitReadyForBomb());
        }
    }

    void OnDisable()
    {
        // Disabling resets the shared countdown, clears the parent and sets isFirst back to true,
        // so a reused bomb starts from zero.
        timer = 0.0f;
        transform.parent = null;
        isFirst = true; // 初始化
    }

    IEnumerator WaitReadyForBomb()
    {
        DispatchMessage.Instance().MessageDispatch(1, 0, Message.Stand_To_InAttack, 0, null); // 一定要发送消息，否则会在cover状态中读取IsPlay.
        // The rest of the detonation runs one frame after the message is dispatched.
        yield return null;

        SoundManage.Instance.PlaySingle(clip, false);
        GlobalCameraManage.Instance.cameraFollow = true;

        PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.root, myTransform.position, (float)0.8);
        PlayerAddExplosionForce.Instance.AddExplosionForce(senceData.dynamicObject, myTransform.position, 6.0f);

        myTransform.parent = null;
        weaponData.RecycleWeapon(myTransform);

        HelpStand.instance.StandHandle(1f, null, 0);

        // The particle effect is shown only at quality 200 or above; damage, force and shake
        // happen at every quality.
        if ((int)GlobalInf.CurrentQuality >= 200)
        {
            weaponData.BombParticleInstance.transform.position = myTransform.position;
            weaponData.BombParticleInstance.Play();
        }

        GetDamage();
        GameVar.ChangeLife(-damage);
        DispatchMessage.Instance().MessageDispatch(1, 2, Message.LIFE_IS_CHANGE, 0, null);
        NewCameraShake.shakeCamera();
    }

    /// <summary>
    /// 获取伤害
    /// </summary>
    private void GetDamage()
    {
        damage = PublicWeaponData.GetWeaponDamage(PublicWeaponData.WeaponID.C4BombsReal_id);
    }
}
